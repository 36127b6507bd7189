/*
 * Drives a running character: a Unity component that, while the state is Run, moves a
 * CharacterController forward along the current track direction on every physics step and also
 * handles lane shifts, jumps, rolls, attacks, corner turns, items and the swing ride. The public
 * input methods (MoveLeft, MoveRight, JumpPlayer, RollPlayer, Attack) mostly set targets and flags
 * such as targetTurn, targetForceY, targetSpeed, isTurning and isJumping, and FixedUpdate turns
 * those into motion. Trigger contacts go through TriggerEnter, which counts coins, starts items
 * through StartItem, stores respawn checkpoints and calls Dead or WinGame. StartItem hands
 * DisableItem to the UI as the expiry callback. Timed endings of rolls, attacks, jump windows and
 * chaser retreats run through coroutines and Invoke. Start calls InitPlayer first, because every
 * later step uses the spawned model's Animator and PlayerInfo.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;

public class PlayerController : MonoBehaviour {
    /// <summary>
    /// Backing field for Instance; it stays null until a PlayerController is constructed, and after
    /// that it holds the most recently constructed one.
    /// </summary>
    private static PlayerController _Instance = null;
    public static PlayerController Instance {
        get {
            return _Instance;
        }
    }

    public PlayerController() {
        _Instance = this;
    }

    /// <summary>
    /// Unit direction of travel that FixedUpdate scales by speed and deltaTime; it is replaced at
    /// each corner turn, and the Return trigger reverses it while keeping its y value.
    /// </summary>
    private Vector3 velocity = Vector3.forward;
    public float gravity = 1.0f;
    public float jumpForce = 0.25f;
    public float jumpMagicForce = 0.55f;
    public float jumpMagicSpeed = 8.0f;
    public float jumperForce = 0.4f;
    public float jumperSpeed = 10.0f;
    public float startSpeed = 5.0f;
    public float jetpackSpeed = 10.0f;
    public float jetpackHeight = 5.0f;
    public float maxSpeed = 12.0f;
    /// <summary>
    /// Current forward speed; FixedUpdate eases it toward targetSpeed by at most 2 per step, and
    /// jumper pads or magic shoes can override it while airborne.
    /// </summary>
    public float speed = 0.2f;
    /// <summary>
    /// Serves both as the sideways step per swipe and as the ray length in CheckTurn. Because
    /// targetTurn only moves between -laneWidth, 0 and +laneWidth, there are three lanes; with 0.2
    /// the offsets are -0.2, 0 and 0.2.
    /// </summary>
    public float laneWidth = 0.2f;
    public float skateRotateY = 54.0f;
    /// <summary>
    /// Speed that FixedUpdate creeps upward by 0.002 per step until it reaches maxSpeed; side hits,
    /// jetpack and swing overwrite it after first saving it in targetSpeedRemember.
    /// </summary>
    public float targetSpeed;
    /// <summary>
    /// Speed to restore after a side hit (MoveChaserFar), a jetpack (DisableItem) or a swing
    /// (EndJumpable).
    /// </summary>
    float targetSpeedRemember;

    /// <summary>
    /// Lateral offsets from the track centre line: targetTurn is the lane being moved to and
    /// currentTurn the eased offset that FixedUpdate applies.
    /// </summary>
    float targetTurn;
    float currentTurn;
    /// <summary>
    /// Vertical velocity term. Each running step adds deltaTime times this value to move.y, and
    /// while airborne and not flying, gravity is subtracted once per step. With the defaults a jump
    /// goes 0.25, -0.75, -1.75 and so on, so the 0.5 lift in JumpPlayer supplies most of the
    /// height.
    /// </summary>
    float targetForceY = 0.0f;
    [System.NonSerialized]
    public Vector3 currentDirection;
    /// <summary>
    /// Full collider height, saved so RollPlayer can halve it and StopRoll can restore it.
    /// </summary>
    float heightCollider;

    public float farChaserDistance = -10.0f;
    /// <summary>
    /// Local z the chaser moves toward: farChaserDistance normally, -1 after a side hit, and 0 on
    /// the third hit.
    /// </summary>
    float chaserDistance;

    private CharacterController controller;
    /// <summary>
    /// isTurn means the player is inside a Turn trigger; isTurning means a lane shift or corner
    /// turn is in progress; isLeft records the side of that move; isEnableStopJump keeps
    /// FixedUpdate from ending a jump until 0.3 s after it starts.
    /// </summary>
    private bool isTurn = false, isTurning = false, isLeft = false, isJumping = false, isEnableStopJump = false;
    private Transform turnPos;
    /// <summary>
    /// rotateY is the accumulated track yaw in degrees; tmpRotateY eases toward the next yaw during
    /// a corner.
    /// </summary>
    private float rotateY = 0, tmpRotateY = 0;

    private Animator playerAnimator;
    /// <summary>
    /// Checkpoint (position, distance and lane) captured at each Start trigger; Dead uses it for a
    /// skateboard respawn and ContinueDelay uses it for a continue.
    /// </summary>
    private Vector3 trackPoint;
    private float trackDistance, trackTargetTurn;
    [HideInInspector]
    public GameState state = GameState.Begin;
    public GameObject[] Effects;
    /// <summary>
    /// Effect prefabs keyed by GameObject name for PlayEffect; two prefabs with the same name make
    /// Dictionary.Add throw in Start.
    /// </summary>
    Dictionary<string, GameObject> effects = new Dictionary<string, GameObject>();

    /// <summary>
    /// Static, so it survives scene reloads; each Start raises it, and on reaching 3 it wraps to 0,
    /// cycling 1, 2, 0.
    /// </summary>
    static int adShowCount = 0;

    #region Skill
    /// <summary>
    /// Opened for 0.5 s by a Jumpable trigger; a jump inside that window starts a swing instead of
    /// a normal jump.
    /// </summary>
    private bool isJumpable = false;
    /// <summary>
    /// Set by a Jumper pad so JumpPlayer fires even mid-air; EnableStopJumping clears it 0.3 s
    /// later.
    /// </summary>
    private bool isEnabledJumper = false;
    private bool isJumper = false;
    /// <summary>
    /// A jump pressed while already airborne; FixedUpdate replays it as a stronger jump on landing.
    /// </summary>
    private bool isDoubleJump = false;

    #endregion

    /// <summary>
    /// Index into Players after InitPlayer sorts them by price; it is saved to PlayerPrefs as
    /// CURRENT_PLAYER.
    /// </summary>
    public static int PlayerIndex;
    /// <summary>
    /// Swing rig found beside the last Jumpable trigger; StartSwing attaches the model to it and
    /// EndJumpable destroys it.
    /// </summary>
    private GameObject Swinger;
    /// <summary>
    /// Number of side hits not yet forgiven; each is forgiven by MoveChaserFar after 3 s, and
    /// reaching 3 kills the player.
    /// </summary>
    private int hurtCount;
    private bool isSkateBoard;
    /// <summary>
    /// True when the board came from the menu, so DisableItem keeps it when a SurfBoard item
    /// expires.
    /// </summary>
    private bool isSkateFromMenu;
    private PlayerInfo playerInfo;
    private bool isRolling;
    private bool isRollNext;
    private bool isAttacking;
    private Vector3 lastPos;

    // Use this for initialization
    void Start() {
        // Order matters here: InitPlayer creates playerAnimator and playerInfo, which every
        // following step uses.
        state = GameState.Begin;
        controller = GetComponent<CharacterController>();
        InitPlayer();

        // Shoes stay hidden until a MagicShoe item turns them on.
        for (int i = 0; i < playerInfo.Shoes.Length; i++)
        {
            playerInfo.Shoes[i].SetActive(false);
        }
        
        foreach (GameObject g in Effects) {
            effects.Add(g.name, g);
        }
        chaserDistance = farChaserDistance;
        heightCollider = controller.height;
        // Re-reads the model's actual local offset after InitPlayer parented it;
        // ResetLocalAnimatorPos and StopRoll return the model to this offset.
        localAnimatorPosition = playerAnimator.transform.localPosition;
        targetSpeed = startSpeed;
        currentDirection = controller.transform.forward;
        adShowCount++;
        if (adShowCount == 3) {
            adShowCount = 0;
        }

        // The first track reference for the lane projection in FixedUpdate; Start triggers later
        // replace it.
        startPoint = this.transform.position;
        // With state still Begin, Attack switches to Run, shows the top panel and starts the run
        // and chaser animations, so the game starts moving without any input.
        Attack();
    }

    /// <summary>
    /// Sorts Players in place by ascending Price before spawning, so PlayerIndex counts from the
    /// cheapest model. Example with prices [300, 0, 100]: at i=0 it swaps to [0, 300, 100]; at i=1
    /// it swaps to [0, 100, 300].
    /// </summary>
    void InitPlayer() {
        for (int i = 0; i < Players.Length - 1; i++) {
            PlayerInfo cur = Players[i].GetComponent<PlayerInfo>();
            for (int j = i + 1; j < Players.Length; j++) {
                PlayerInfo p = Players[j].GetComponent<PlayerInfo>();
                if (cur.Price > p.Price) {
                    Players[i] = p.gameObject;
                    Players[j] = cur.gameObject;
                    cur = p;
                }
            }
        }
        // Drops the model by a third of the collider height so its feet sit near the bottom of the
        // controller capsule.
        localAnimatorPosition = -controller.height / 3 * Vector3.up;
        GameObject g = (GameObject)Instantiate(Players[PlayerIndex], this.transform.position + localAnimatorPosition, Quaternion.identity);
        PlayerPrefs.SetInt("CURRENT_PLAYER", PlayerIndex);
        PlayerPrefs.Save();
        // Parenting makes the model follow every controller.Move call.
        g.transform.parent = this.transform;
        playerAnimator = g.GetComponent<Animator>();
        playerInfo = g.GetComponent<PlayerInfo>();

        // Accessories start hidden; StartItem and EnableSkateBoard turn them on.
        playerInfo.SkateBoard.SetActive(false);
        playerInfo.Magnet.SetActive(false);
        playerInfo.JetPack.SetActive(false);
        TrackerCoin.SetActive(false);
    }
    /// <summary>
    /// Called once per running physics step. It pins the chaser to x=0 and moves its local z 0.05
    /// toward chaserDistance, so going from -10 to -1 takes 180 steps.
    /// </summary>
    void MoveChaser() {
        Vector3 chaserPosition = Chaser.transform.localPosition;
        chaserPosition.x = 0;
        chaserPosition.z = Mathf.MoveTowards(chaserPosition.z, chaserDistance, 0.05f);
        Chaser.transform.localPosition = chaserPosition;
    }
    public GameObject Chaser, TrackerCoin;
    public GameObject[] Players;

    /// <summary>
    /// Names missing from effects are ignored; a found effect is spawned and then destroyed after
    /// time seconds by DestroyEffect.
    /// </summary>
    void PlayEffect(string name, Vector3 pos, float time) {
        if (effects.ContainsKey(name)) {
            GameObject g = (GameObject)Instantiate(effects[name], pos, Quaternion.identity);
            StartCoroutine(DestroyEffect(g, time));
        }
    }
    IEnumerator DestroyEffect(GameObject g, float time) {
        yield return new WaitForSeconds(time);
        Destroy(g);
    }

    /// <summary>
    /// Player movement and ground check
    /// </summary>
#region Player movement

    public void MoveRight() {
        // Swipes do nothing unless running, and are also ignored while a corner turn is underway
        // (inside a Turn zone with a move started).
        if (state != GameState.Run) {
            return;
        }
        if (isTurning && isTurn) {
            return;
        }
        // CheckTurn is false only when an Obstacle lies within laneWidth to the right. In that
        // case the swipe becomes a side hit, unless the player is flying or swinging.
        if (CheckTurn(false)) {
            // isLeft is written only when a new move starts, so a second swipe during a move does
            // not change the recorded side.
            if (!isTurning) {
                isTurning = true;
                isLeft = false;
            }
            // Outside Turn zones, this shifts one lane right only from the left or centre lane
            // (targetTurn -w to 0, or 0 to w); from the right lane nothing shifts, but the swipe
            // sound still plays.
            if (!isTurn && targetTurn <= 0) {
                targetTurn += laneWidth;

                if (item != GameItem.JetPack && item != GameItem.Swing) {
                    if (!isSkateBoard)
                        playerAnimator.Play("Right_Turn");
                } else if (item == GameItem.Swing) {
                    // While swinging, the pose depends on the lane reached: the centre lane gets
                    // the neutral swing and a side lane gets the leaning clip, each at its own
                    // height offset.
                    if (System.Math.Abs(targetTurn) < 0.1f) {
                        playerAnimator.Play("Swing");
                        playerAnimator.transform.localPosition = new Vector3(currentTurn, -4.6f, -0.032f);
                    } else {
                        playerAnimator.Play("swingRight");
                        playerAnimator.transform.localPosition = new Vector3(currentTurn, -4.5f, -0.032f);
                    }
                }
            }
            AudioController.Instance.Play("swipe");
        } else if (item != GameItem.Swing && item != GameItem.JetPack) {
            // Side hit: the chaser closes to -1 and speed drops to startSpeed. A third unforgiven
            // hit puts the chaser at 0 and calls Dead; otherwise MoveChaserFar forgives the hit 3
            // s later.
            hurtCount++;
            chaserDistance = -1;
            playerAnimator.SetTrigger("RightHit");
            targetSpeedRemember = targetSpeed;
            targetSpeed = startSpeed;
            AudioController.Instance.Play("BabyCry");
            if (hurtCount == 3) {
                chaserDistance = 0;
                Dead();
            } else {
                Invoke("MoveChaserFar", 3);
            }
        }
    }

    /// <summary>
    /// Casts a ray of length laneWidth from the controller toward the chosen side. Only a hit
    /// tagged Obstacle blocks the move; no hit or any other tag allows it. The parameter hides the
    /// field isLeft.
    /// </summary>
    bool CheckTurn(bool isLeft) {
        Vector3 dir = this.controller.gameObject.transform.right;
        if (isLeft) {
            dir = -1 * dir;
        }
        RaycastHit hit;
        if (Physics.Raycast(new Ray(this.controller.transform.position, dir), out hit, laneWidth)) {
            if (hit.collider.gameObject.tag == "Obstacle") {
                return false;
            }
        }
        return true;
    }
    
    
    /// <summary>
    /// Mirror of MoveRight for the left side, with the same gating and hit handling.
    /// </summary>
    public void MoveLeft() {
        if(state != GameState.Run){
            return;
        }
        if(isTurning && isTurn){
            return;
        }
        if (CheckTurn(true)) {
            if (!isTurning){
                isTurning = true;
                isLeft = true;
            }
            // Shifts one lane left only from the centre or right lane (0 to -w, or w to 0).
            if(!isTurn&&targetTurn>= 0){
                targetTurn -= laneWidth;
                if (item != GameItem.JetPack && item != GameItem.Swing) {
                    if (!isSkateBoard)
                        playerAnimator.Play("Left_Turn");
                } else if (item == GameItem.Swing) {
                    if (System.Math.Abs(targetTurn) < 0.1f) {
                        playerAnimator.Play("Swing");
                        playerAnimator.transform.localPosition = new Vector3(currentTurn, -4.6f, -0.032f);
                    } else {
                        playerAnimator.Play("swingLeft");
                        playerAnimator.transform.localPosition = new Vector3(currentTurn, -4.35f, -0.032f);
                    }
                }
            }
            AudioController.Instance.Play("swipe");
        } else if(item != GameItem.Swing && item != GameItem.JetPack) {
            hurtCount++;
            chaserDistance = -1;
            playerAnimator.SetTrigger("LeftHit");
            targetSpeedRemember = targetSpeed;
            targetSpeed = startSpeed;
            AudioController.Instance.Play("BabyCry");
            if (hurtCount == 3) {
                chaserDistance = 0;
                Dead();
            }else{
                Invoke("MoveChaserFar", 3);
            }
        }

    }
    /// <summary>
    /// Acts only while running: it sends the chaser back, restores the saved speed and forgives one
    /// hit. A call that lands during a pause or game over leaves the hit counted.
    /// </summary>
    void MoveChaserFar() {
        if (state == GameState.Run) {
            chaserDistance = farChaserDistance;
            targetSpeed = targetSpeedRemember;
            hurtCount--;
        }
    }

    /// <summary>
    /// Ignored unless running and not flying; a roll requested during a roll is queued in
    /// isRollNext and replayed by StopRoll.
    /// </summary>
    public void RollPlayer(){
        if(state !=GameState.Run){
            return;
        }
        if(item == GameItem.JetPack || item == GameItem.Swing){
            return;
        }
        if (!isRolling){
            isRolling = true;
            Vector3 pos = playerAnimator.transform.position;
            // Halves the collider so low obstacles pass over it, and raises the model by a quarter
            // of the full height; with a height of 2, the collider becomes 1 and the model rises
            // by 0.5.
            controller.height = heightCollider/2;
            pos.y += heightCollider / 4;
            playerAnimator.transform.position = pos;
            if (!isSkateBoard) {
                // Random.Range with ints excludes the upper bound, so this picks Slide or Roll
                // with equal chance.
                if (UnityEngine.Random.Range(0, 2) == 1) {
                    playerAnimator.Play("Slide");
                } else {
                    playerAnimator.Play("Roll");
                }
            } else {
                playerAnimator.Play("SkateDown");
            }
            AudioController.Instance.Play("roll");
            StartCoroutine(StopRoll());
            // A strong downward term; in mid-air it cuts a jump short, because the next steps add
            // this negative value to move.y.
            targetForceY = -5;
        }else{
            isRollNext = true;
        }
    }

    /// <summary>
    /// Waits in 0.1 s slices while rollingTime stays positive: 1.14 gives 12 waits, about 1.2 s,
    /// before the roll ends.
    /// </summary>
    IEnumerator StopRoll() {
        float rollingTime = 1.14f;
        while(rollingTime > 0){
            rollingTime -= 0.1f;
            yield return new WaitForSeconds(0.1f);
        }
        // Clears the pending swipe-down flag so the finished roll is not triggered again by stale
        // input.
        InputController.Static.swipeDown = false;
        controller.height = heightCollider;
        // Running animations are restored only when not flying, because the jetpack and swing have
        // their own poses.
        if (item != GameItem.JetPack && item != GameItem.Swing) {
            if (!isSkateBoard) {
                playerAnimator.Play("Run");
                ResetLocalAnimatorPos(0);
            } else {
                playerAnimator.Play("Skate");
                playerAnimator.applyRootMotion = true;
            }
        }
        playerAnimator.transform.localPosition = localAnimatorPosition;
        isRolling = false;
        // Replays at most one queued roll once this one has fully ended.
        if(isRollNext){
                RollPlayer();
                isRollNext = false;
        }
    }

    /// <summary>
    /// Has two roles. In Begin it starts the run and returns without attacking; in Run, and when
    /// not flying, it performs an attack.
    /// </summary>
    public void Attack(){
        if(state == GameState.GameOver){
            return;
        }
        if (state == GameState.Begin) {
            state = GameState.Run;
            GameUI.Instance.ShowTopPanel();
            GameUI.Instance.HideStartPanel();
            // A menu skateboard bought before the start means the run begins in the skate pose,
            // using root motion and the model turned by skateRotateY.
            if (isSkateBoard)
            {
                playerAnimator.Play("Skate");
                playerAnimator.applyRootMotion = true;
                ResetLocalAnimatorPos(skateRotateY);
            }
            else {
                playerAnimator.Play("Run");
                ResetLocalAnimatorPos(0);
                playerAnimator.applyRootMotion = false;
            }
            
            Animation chaserAnim = Chaser.GetComponent<Animation>();
            chaserAnim.Play("Run");
            
            return;
        }

        if (state !=GameState.Run) {
            return;
        }
        if(item == GameItem.JetPack || item == GameItem.Swing){
            return;
        }


        // While isAttacking is true, TriggerEnter kills Enemy contacts instead of killing the
        // player.
        isAttacking = true;

        if (!isSkateBoard)
        {
            // Two independent draws: 30% AttackFoot, then 0.7 × 0.5 = 35% AttackFoot2, with the
            // remaining 35% AttackFoot3. Each gives a small hop, for example 0.4 / 3 ≈ 0.13 with
            // the default jumperForce.
            if (UnityEngine.Random.Range(0f, 1f) >= 0.7f)
            {
                playerAnimator.SetTrigger("AttackFoot");
                targetForceY = jumperForce / 3;
            }
            else if (UnityEngine.Random.Range(0f, 1f) >= 0.5f)
            {
                targetForceY = jumperForce / 3;
                playerAnimator.SetTrigger("AttackFoot2");
            }
            else
            {
                targetForceY = jumperForce / 4;
                playerAnimator.SetTrigger("AttackFoot3");
            }
        }
        else {
            playerAnimator.SetTrigger("MoveAttack");
        }

        playerAnimator.applyRootMotion = false;
        ResetLocalAnimatorPos(0);
        StartCoroutine(DisableAttack());
        AudioController.Instance.Play("hey");
    }

    /// <summary>
    /// Ends the attack window after about one second of 0.1 s waits, then restores the skate or
    /// running pose.
    /// </summary>
    IEnumerator DisableAttack(){
        float attackTime = 1.0f;
        while(attackTime > 0){
            attackTime -= 0.1f;
            yield return new WaitForSeconds(0.1f);
        }
        isAttacking = false;
        if (isSkateBoard)
        {
            playerAnimator.Play("Skate");
            playerAnimator.applyRootMotion = true;
            ResetLocalAnimatorPos(skateRotateY);
        }
        else {
            playerAnimator.applyRootMotion = false;
            ResetLocalAnimatorPos(0);
        }
    }



    //Mechanic for Swing it's diffrent from jetpack even they use same value for short range flying
    void StartSwing() {
        // Invoked 0.5 s after a swing starts. It lifts the controller to y=5, hangs the Swinger
        // two units above it, reparents the model under the Swinger's first child, shows
        // TrackerCoin as a tall collector and hides the chaser. The EndJumpable case in
        // TriggerEnter reverses all of this.
        Vector3 pos = controller.transform.position;
        pos.y = 5;
        controller.transform.position = pos;

        Swinger.transform.parent = this.controller.transform;
        Swinger.transform.localPosition = 2 * Vector3.up + 0.1f * Vector3.forward;
        playerAnimator.transform.SetParent(Swinger.transform.GetChild(0));
        playerAnimator.transform.localPosition = new Vector3(currentTurn, -4.6f, -0.19f);
        playerAnimator.Play("Swing");
        TrackerCoin.SetActive(true);
        TrackerCoin.transform.localScale = new Vector3(0.5f, 2, 1);
        Chaser.SetActive(false);
    }

    /// <summary>
    /// No jumps while flying or swinging.
    /// </summary>
    public void JumpPlayer(){
        if (item == GameItem.JetPack ||   item == GameItem.Swing) {
            return;
        }
        // Inside the Jumpable window, the jump turns into a swing. Any current item is ended
        // through DisableItem first, then StartSwing is scheduled. Because gravity is not
        // subtracted during Swing, the upward term of 20 holds until FixedUpdate caps the height
        // at jetpackHeight.
        if (isJumpable) {
            if (item != GameItem.Swing) {
                if (item != GameItem.None) {
                    DisableItem(this, new System.EventArgs());
                }
                item = GameItem.Swing;
                Invoke("StartSwing", 0.5f);
            }

            targetForceY = 20;

            targetSpeedRemember = targetSpeed;
            targetSpeed = jetpackSpeed;
        }
        else {
            // A jump starts from the ground, or at any time while a Jumper pad is active. A press
            // while already airborne without a pad only queues a double jump.
            if (isEnabledJumper || !isJumping) {
                if (!isJumping) {
                    AudioController.Instance.Play("jump");
                    if (!isSkateBoard) {
                        if (isDoubleJump) {
                            playerAnimator.Play("doubleJump");
                        } else {
                            playerAnimator.Play("Jump");
                        }
                    } else {
                        playerAnimator.Play("SkateJump");
                    }

                    // Lifts the controller 0.5 at once so it leaves the ground, because the small
                    // upward force alone would barely separate it.
                    Vector3 pos = controller.transform.position;
                    pos.y += 0.5f;
                    controller.transform.position = pos;
                }
                // Blocks the landing check in FixedUpdate until EnableStopJumping runs 0.3 s
                // later; otherwise the still-grounded first step would end the jump at once.
                isEnableStopJump = false;
                if (!isJumping) {
                    Invoke("EnableStopJumping", 0.3f);
                }

                // Force priority is Jumper pad, then MagicShoe, then the queued double jump (1.5 ×
                // 0.25 = 0.375 with the defaults), then a normal jump.
                if (isJumper) {
                    targetForceY = jumperForce;
                } else if (item == GameItem.MagicShoe) {
                    targetForceY = jumpMagicForce;
                } else if (isDoubleJump) {
                    targetForceY = 1.5f * jumpForce;
                    isDoubleJump = false;
                } else {
                    targetForceY = jumpForce;
                }

                isJumping = true;
            } else if(isJumping){
                isDoubleJump = true;
            }
        }
    }

    /// <summary>
    /// Also closes the Jumper pad's mid-air override, so that override lasts only 0.3 s.
    /// </summary>
    void EnableStopJumping() {
        isEnableStopJump = true;
        isEnabledJumper = false;
    }

    public void Dead()
    {
        // A skateboard acts as one extra life. The board is dropped and the player returns to the
        // last checkpoint, restoring distance and lane, while the world respawns one unit behind
        // that checkpoint along the current yaw. The state stays Run.
        if (isSkateBoard ) {
            isSkateFromMenu = false;
            EnableSkateBoard(false);

            controller.gameObject.transform.position = trackPoint;
            GameUI.distance = trackDistance;
            targetTurn = trackTargetTurn;
            ResetLocalAnimatorPos(0);
            GameManager.Instance.RespawnWorld(trackPoint - (Quaternion.Euler(0, rotateY, 0) * Vector3.forward), rotateY);
            PlayEffect("skillAttack2", this.transform.position, 1);
        } else {
            // Without a board, the game ends: FixedUpdate stops once the state leaves Run, and the
            // UI switches to its game-over panels.
            state = GameState.GameOver;
            AudioController.Instance.Play("die");
            AudioController.Instance.StopMusic();
            playerAnimator.SetTrigger("Dead");
            GameUI.Instance.HideTopPanel();
            GameUI.Instance.GameOver();
            GameUI.Instance.HideItemPanel();
        }
    }
    void StartAdDelay() {
        AdsController.ShowInterstitialAd();
    }

    /// <summary>
    /// Stores GameUI.Instance.Level under CurrentLevel; leaving Run stops all movement.
    /// </summary>
    public void WinGame() {
        state = GameState.GameWin;
        PlayerPrefs.SetInt("CurrentLevel", GameUI.Instance.Level);
        PlayEffect("energyBlast", controller.transform.position, 3);
        AudioController.Instance.Play("win");
        AudioController.Instance.StopMusic();
        GameUI.Instance.HideTopPanel();
        GameUI.Instance.ShowWinPanel();
    }

    /// <summary>
    /// Only a running game can be paused.
    /// </summary>
    public void Pause() {
        if(state == GameState.Run)
            state = GameState.Pause;
    }

    /// <summary>
    /// Unlike Pause, this sets Run from whatever state is current.
    /// </summary>
    public void Resume() {
        state = GameState.Run;
    }

    public bool CanContinue() {
        return true;
    }
    public void Continue()
    {
        // ContinueDelay runs 0.5 s later.
        Invoke("ContinueDelay", 0.5f);
    }
    /// <summary>
    /// Returns to Begin at the checkpoint so the next Attack restarts the run. It clears buffered
    /// swipes and jump and turn flags, resets hits and the chaser, and cancels pending
    /// MoveChaserFar calls so they cannot lower hurtCount below zero after the restart.
    /// </summary>
    void ContinueDelay() {
        state = GameState.Begin;
        playerAnimator.gameObject.SetActive(true);
        GameUI.Instance.ShowStartPanel();
        this.controller.gameObject.transform.position = trackPoint;
        GameUI.distance = trackDistance;
        targetTurn = trackTargetTurn;
        InputController.Static.isJump = false;
        InputController.Static.swipeLeft = false;
        InputController.Static.swipeRight = false;
        InputController.Static.swipeUp = false;
        InputController.Static.swipeDown = false;
        isTurning = false;
        isJumping = false;
        hurtCount = 0;
        chaserDistance = farChaserDistance;
        CancelInvoke("MoveChaserFar");
    }



    #endregion

    #region Game Item

    /// <summary>
    /// Collects a coin only while Magnet, MagicShoe, JetPack or Swing is active; in any other state
    /// nothing happens. Only Magnet sends the coin toward the player, and disabling the collider
    /// prevents a second pickup.
    /// </summary>
    public void AddCoinMagnet(GameObject g) {
        if (item == GameItem.Magnet) {
            GameUI.coinCount++;
            GameUI.Instance.ShowCoin();
            AudioController.Instance.Play("coin");
            g.GetComponent<Collider>().enabled = false;
            MoveCoins(g, true);
        } else if (item == GameItem.MagicShoe) {
            GameUI.coinCount++;
            GameUI.Instance.ShowCoin();
            AudioController.Instance.Play("coin");
            g.GetComponent<Collider>().enabled = false;
            MoveCoins(g, false);
        } else if (item == GameItem.JetPack || item == GameItem.Swing) {
            GameUI.coinCount++;
            GameUI.Instance.ShowCoin();
            AudioController.Instance.Play("coin");
            g.GetComponent<Collider>().enabled = false;
            MoveCoins(g, false);
        }
    }
    #endregion
    /// <summary>
    /// localAnimatorPosition is the model's rest offset inside the controller; startPoint is the
    /// reference point of the current track line, advanced every lane-change step.
    /// </summary>
    private Vector3 localAnimatorPosition, startPoint;

    void OnTriggerEnter(Collider collider){
        TriggerEnter(collider);
    }

    /// <summary>
    /// Shared by OnTriggerEnter and the ray sweep in Physic; contacts are ignored unless running.
    /// </summary>
    void TriggerEnter(Collider collider) {
        if (state != GameState.Run) {
            return;
        }
        switch (collider.gameObject.tag) {
            case "Turn":
                // Remembers the corner point; a swipe while isTurn is set becomes a corner turn in
                // FixedUpdate.
                turnPos = collider.gameObject.transform;
                isTurn = true;
                break;
            case "Enemy":
                // During an attack, the enemy dies and gives 10 coins; its collider is disabled
                // first so it cannot score twice.
                if (isAttacking) {
                    collider.enabled = false;
                    collider.transform.parent.GetComponent<Enemy>().Dead();
                    AudioController.Instance.Play("coin");
                    GameUI.coinCount += 10;
                    GameUI.Instance.ShowCoin();
                } else {
                    Dead();
                }

                break;
            case "Obstacle":
                // With a skateboard, this becomes a respawn rather than game over (see Dead).
                Dead();
                break;
            case "Coin":
                GameUI.coinCount++;
                GameUI.Instance.ShowCoin();
                AudioController.Instance.Play("coin");
                // The effect spawns one unit ahead of the player; the collider is disabled so the
                // same coin cannot be counted again.
                PlayEffect("frameBall", controller.transform.position + controller.transform.forward, 0.5f);
                MoveCoins(collider.gameObject,false);
                collider.enabled = false;
                break;
            case "Destination":
                WinGame();
                break;
            #region gameitem
            case "Magnet":
                StartItem(GameItem.Magnet);
                // Pickups destroy their parent object, so the whole pickup disappears along with
                // its trigger.
                Destroy(collider.gameObject.transform.parent.gameObject);
                break;
            case "Multiplier":
                Destroy(collider.gameObject.transform.parent.gameObject);
                StartItem(GameItem.Multiplier);
                break;
            case "JetPack":
                Destroy(collider.gameObject.transform.parent.gameObject);
                StartItem(GameItem.JetPack);
                break;
            case "MagicShoe":
                StartItem(GameItem.MagicShoe);
                Destroy(collider.gameObject.transform.parent.gameObject);
                break;
            case "Box":
                PlayEffect("skillAttack2", controller.transform.position + controller.transform.forward, 0.5f);
                // Grants a gift through GameOverMenu instead of starting an item.
                GameOverMenu.AddGift();
                Destroy(collider.gameObject.transform.parent.gameObject);
                break;
            case "SkateBoard":
                PlayEffect("skillAttack2", controller.transform.position + controller.transform.forward, 0.5f);
                StartItem(GameItem.SurfBoard);
                Destroy(collider.gameObject.transform.parent.gameObject);
                break;
            #endregion
            #region Skill
            case "Jumper":
                // Sets both pad flags before jumping, so JumpPlayer fires even mid-air and uses
                // jumperForce.
                isJumper = true;
                isEnabledJumper = true;
                JumpPlayer();
                break;
            case "Jumpable":
                // Opens the 0.5 s swing window and stores the Swinger child of this block for
                // StartSwing; ignored while already swinging.
                if (item != GameItem.Swing) {
                    isJumpable = true;

                    //Init Swinger for next route
                    Swinger = collider.gameObject.transform.parent.FindChild("Swinger").gameObject;
                    Invoke("DisableJumpable", 0.5f);
                }
                break;
            case "EndJumpable":
                // EndJumpable undoes everything StartSwing set: parenting, chaser, tracker, speed
                // and pose. The Swinger is then destroyed, so each block's swinger is used only
                // once. A runner that passed the Jumpable without a swing keeps its item and speed.
                if (item != GameItem.Swing) break;
                isJumpable = false;
                item = GameItem.None;
                if (isSkateBoard) {
                    playerAnimator.Play("Skate");
                    playerAnimator.applyRootMotion = true;
                    ResetLocalAnimatorPos(skateRotateY);
                } else {
                    playerAnimator.Play("Run");
                    ResetLocalAnimatorPos(0);
                }
                targetForceY = 0;
                targetSpeed = targetSpeedRemember;
                playerAnimator.transform.parent = controller.transform;
                Swinger.transform.parent = null;
                Chaser.SetActive(true);
                Animation chaserAnimation = Chaser.GetComponent<Animation>();
                chaserAnimation.Play("Run");
                TrackerCoin.transform.localRotation = Quaternion.identity;
                TrackerCoin.SetActive(false);
                playerAnimator.transform.localRotation = Quaternion.identity;
                playerAnimator.transform.localPosition = localAnimatorPosition;
                targetTurn = 0;
                Destroy(Swinger);
                break;
            #endregion
            #region Gameplay
            case "Start":
                // Checkpoint: resets the lane-projection origin and records position, lane and
                // distance for respawn and continue.
                startPoint = collider.gameObject.transform.position;
                trackPoint = this.controller.transform.position;
                trackTargetTurn = targetTurn;
                trackDistance = GameUI.distance;
                break;
            case "MovingEnemy":
                // Activates every MovingEnemy under the trigger's parent.
                MovingEnemy[] enemies = collider.transform.parent.GetComponentsInChildren<MovingEnemy>();
                foreach (MovingEnemy m in enemies) {
                    m.Active();
                }
                break;
            case "Return":
                // Reverses travel direction: for example, rotateY 90 becomes 270 and the direction
                // turns from +x to -x. The vertical part of velocity is kept so a jump in progress
                // continues.
                rotateY = rotateY + 180;
                currentDirection = Quaternion.Euler(0, rotateY, 0) * Vector3.forward;
                float vy = velocity.y;
                velocity = currentDirection.normalized;
                velocity.y = vy;
                controller.transform.forward = currentDirection.normalized;
                break;
            #endregion
            case "Tutorial":
                // Passes this trigger's TutorialInfo to the tutorial display.
                TutorialInfo info = collider.gameObject.GetComponent<TutorialInfo>();
                Tutorial.Instance.ShowTutorial(info);
                break;
        }
    }
    GameItem item;

    /// <summary>
    /// Switches the active item. Accessories are reset first so only the new item's visuals show.
    /// Each item can spend one stored PlayerPrefs charge to lengthen its duration from 15 to 22.5;
    /// a SurfBoard always gets 22.5.
    /// </summary>
    void StartItem(GameItem it) {
        item = it;
        string icon = string.Empty;
        playerInfo.Magnet.SetActive(false);
        playerInfo.JetPack.SetActive(false);
        TrackerCoin.SetActive(false);
        float timeScale = 1;
        for (int i = 0; i < playerInfo.Shoes.Length; i++)
        {
            playerInfo.Shoes[i].SetActive(false);
        }
        if (it == GameItem.Magnet) {
            icon = "magnet";
            int magnetTime = PlayerPrefs.GetInt("MAGNET_TIME",0);
            if (magnetTime > 0)
            {
                timeScale = 1.5f;
                PlayerPrefs.SetInt("MAGNET_TIME", magnetTime - 1);
            }
            playerInfo.Magnet.SetActive(true);
            TrackerCoin.SetActive(true);
            TrackerCoin.transform.localPosition = new Vector3(0, 1, -1);
            TrackerCoin.transform.localScale = new Vector3(8, 10, 4);
        } else if (it == GameItem.JetPack) {
            icon = "nitros";
            int jetpackTime = PlayerPrefs.GetInt("JETPACK_TIME",0);
            if (jetpackTime > 0)
            {
                timeScale = 1.5f;
                PlayerPrefs.SetInt("JETPACK_TIME", jetpackTime - 1);
            }
            playerInfo.JetPack.SetActive(true);
            TrackerCoin.SetActive(true);
            TrackerCoin.transform.localScale = new Vector3(1, 10, 4);
            TrackerCoin.transform.localPosition = new Vector3(0, 0, -1);
            // The jetpack lifts with a constant upward term of 5, since gravity is not subtracted
            // while flying. The controller jumps to y=2 now and to y=5 when StartFlying runs 0.5 s
            // later.
            targetForceY = 5;

            AudioController.Instance.PlayLongEffect("JetPower");
            targetSpeedRemember = targetSpeed;
            targetSpeed = jetpackSpeed;
            playerAnimator.SetTrigger("Fly");
            Vector3 pos = controller.transform.position;
            pos.y = 2;
            controller.transform.position = pos;
            Chaser.SetActive(false);
            playerInfo.SkateBoard.SetActive(false);


            ResetLocalAnimatorPos(0);
            playerAnimator.applyRootMotion = false;

            // Tells GameManager the current track origin, yaw and item duration.
            GameManager.Instance.ChangeToJetPackMode(this.startPoint, this.rotateY, 15 * timeScale);
            Invoke("StartFlying", 0.5f);
        } else if (it == GameItem.Multiplier) {
            icon = "x_icon";
            int multiplierTime = PlayerPrefs.GetInt("MULTIPLY_TIME",0);
            if (multiplierTime > 0)
            {
                timeScale = 1.5f;
                PlayerPrefs.SetInt("MULTIPLY_TIME", multiplierTime - 1);
            }
        } else if (it == GameItem.MagicShoe) {
            icon = "shoe";
            TrackerCoin.SetActive(true);
            TrackerCoin.transform.localScale = new Vector3(1, 10, 4);
            TrackerCoin.transform.localPosition = new Vector3(0, 0, -1);
            for (int i = 0; i < playerInfo.Shoes.Length; i++)
            {
                playerInfo.Shoes[i].SetActive(true);
            }

            int shoeTime = PlayerPrefs.GetInt("SHOE_TIME", 0);
            if (shoeTime > 0)
            {
                timeScale = 1.5f;
                PlayerPrefs.SetInt("SHOE_TIME", shoeTime - 1);
            }


        } else if (it == GameItem.SurfBoard) {
            icon = "skateboardmenu";
            timeScale = 1.5f;
            EnableSkateBoard(true);
        }
        PlayEffect("skillAttack2", controller.transform.position + controller.transform.forward, 0.5f);

        // The item panel calls DisableItem when the duration ends.
        GameUI.Instance.ShowItemPanel(icon, 15 * timeScale, new System.EventHandler(DisableItem));
    }
    /// <summary>
    /// The parameter hides the field rotateY; it only sets the model's yaw, for example 54 for the
    /// sideways skate stance.
    /// </summary>
    void ResetLocalAnimatorPos(float rotateY)
    {
        playerAnimator.gameObject.transform.localPosition = localAnimatorPosition;
        playerAnimator.gameObject.transform.localRotation = Quaternion.AngleAxis(rotateY,Vector3.up);
    }
    /// <summary>
    /// Animation and root motion change only when the board state actually flips; the board's
    /// visibility is always set.
    /// </summary>
    void EnableSkateBoard(bool isEnable){
        playerInfo.SkateBoard.SetActive(isEnable);
        if (isEnable != isSkateBoard) {
            if (isEnable) {
                playerAnimator.Play("Skate");
                ResetLocalAnimatorPos(skateRotateY);
				playerAnimator.applyRootMotion = true;
            }else{
                playerAnimator.Play("Run");
                ResetLocalAnimatorPos(0);
                playerAnimator.applyRootMotion = false;
            }
        }
        isSkateBoard = isEnable;
    }
    /// <summary>
    /// A menu board is marked so that an expiring SurfBoard item keeps it.
    /// </summary>
    public void UseSkateBoard() {
        isSkateFromMenu = true;
        EnableSkateBoard(true);
    }
    void StartFlying() {
        Vector3 pos = controller.transform.position;
        pos.y = 5;
        controller.transform.position = pos;
        playerAnimator.Play("jetPackFly");
    }
    /// <summary>
    /// Ends the current item: a jetpack restores the pose, speed and chaser, and a picked-up board
    /// is removed unless it came from the menu. The shared cleanup then runs for every item, and
    /// JumpPlayer also calls this before starting a swing.
    /// </summary>
    private void DisableItem(object sender, System.EventArgs e) {
        if (item == GameItem.JetPack) {
            if (isSkateBoard)
            {
                playerAnimator.Play("Skate");
                EnableSkateBoard(true);
                playerAnimator.applyRootMotion = true;
                ResetLocalAnimatorPos(skateRotateY);
            }
            else {
                playerAnimator.Play("Run");
                ResetLocalAnimatorPos(0);
            }
            targetSpeed = targetSpeedRemember;
            Chaser.SetActive(true);
            Animation chaserAnimation = Chaser.GetComponent<Animation>();
            chaserAnimation.Play("Run");
        } else if (item == GameItem.SurfBoard) {
            if (!isSkateFromMenu) {
                EnableSkateBoard(false);
            }

        }
        AudioController.Instance.StopLongEffect();
        item = GameItem.None;
        playerInfo.Magnet.SetActive(false);
        playerInfo.JetPack.SetActive(false);
        for (int i = 0; i < playerInfo.Shoes.Length; i++)
        {
            playerInfo.Shoes[i].SetActive(false);
        }
        TrackerCoin.SetActive(false);
        GameManager.Instance.TurnOffJetPack();
        GameUI.Instance.HideItemPanel();
    }
    void DisableJumpable() {
        isJumpable = false;
    }

    /// <summary>
    /// Leaving a Turn zone cancels it unless a corner turn is already underway; in that case
    /// FixedUpdate clears isTurn when the turn completes.
    /// </summary>
    void OnTriggerExit(Collider collider){
        switch(collider.gameObject.tag){
            case "Turn":
                if(!isTurning){
                    isTurn = false;
                }
                break;
        }
    }

    void FixedUpdate()
    {
        if(state != GameState.Run){
            return;
        }
        // Vertical displacement for this step, built from targetForceY below.
        float desireSpeed = 0;

        #region Controll Player Speed
        // Target speed grows by 0.002 per step, so going from 5 to 12 takes 3500 steps.
        if (item != GameItem.Swing) {
            if (targetSpeed < maxSpeed) {
                targetSpeed += 0.002f;
            }
        }
        // Limited to a change of 2 per step, so a hit dropping speed from 12 to 5 takes four
        // steps: 10, 8, 6, 5.
        speed = Mathf.MoveTowards(speed, targetSpeed, 2);
        // The animation speed is clamped to between 1 and 4: speed 5 gives 3, and speed 12 gives
        // 7.2, clamped to 4.
        playerAnimator.SetFloat("Speed", Mathf.Clamp(speed * 0.6f,1,4));
        #endregion

        #region Jump and Gravity
        if (controller.isGrounded) {
            // Ends a jump on ground contact once the 0.3 s guard has passed.
            if (isJumping && isEnableStopJump) {
                isJumping = false;
                isJumper = false;
                targetForceY = 0;
                if (isSkateBoard) {
                    playerAnimator.Play("Skate");
                    playerAnimator.applyRootMotion = true;
                    ResetLocalAnimatorPos(skateRotateY);
                }
            }
            // A queued double jump fires on landing as a fresh 1.5× jump.
            if (isDoubleJump)
            {
                JumpPlayer();
                isDoubleJump = false;
            }
            desireSpeed += Time.deltaTime * targetForceY;
        } else {
            desireSpeed += Time.deltaTime * targetForceY;
            // While flying, targetForceY stays constant, so the climb continues until the height
            // cap below.
            if (item != GameItem.JetPack && item != GameItem.Swing) {
                targetForceY = targetForceY - gravity;
            }
        }
        #endregion

        #region Controll Special Move Speed
        if(isJumper&&isJumping){
            speed = jumperSpeed;
        }else if(isJumping && item == GameItem.MagicShoe){
            speed = Mathf.Max(speed,jumpMagicSpeed);
        }
        #endregion


        // Normal movement runs unless the player is inside a Turn zone with a move started; that
        // combination takes the corner-turn branch.
        if (!isTurn||!isTurning) {
            Vector3 move = Time.deltaTime * speed * velocity;
            if (isTurning) {
                //if we are swiping left or right twice or more it's like we bypass one frame then the player will stop at middle of the road in a short amout of time , then the player will see some strange things
                //Also rotate the player model
                currentTurn = Mathf.MoveTowards(currentTurn, targetTurn, 0.035f * speed);
                // Lane shifts ease by 0.035 × speed per step: 0.175 at speed 5, so a 0.2-wide lane
                // change takes two steps.
                float dis = (targetTurn - currentTurn);
                if (item != GameItem.Swing) {
                    //reset forward of the road and project into the old forward
                    //Because we didn't change the direction yet , so if we use currentDirection now , it will be wrong , so we use startPoint to determine the direction forward
                    //We pass the velocity to the midle of the road ,then we shift to the new forward
                    Vector3 currentTrack = transform.position - startPoint;
                    Vector3 forward = Vector3.Project(currentTrack, currentDirection.normalized);
                    forward = forward + startPoint;
                    startPoint = forward;
                    if (Mathf.Abs(dis) > 0.01f) {
                        // The move is aimed at the centre-line point plus forward motion plus the
                        // lateral offset, so any drift off the line is corrected each step.
                        forward = forward + move + currentTurn * controller.transform.right;
                        move = forward - transform.position;
                        move.y = 0;
                    } else {
                        // Close enough: it snaps to the exact lane offset and ends the move.
                        move = move + forward + targetTurn * controller.transform.right - transform.position;
                        move.y = 0;
                        isTurning = false;
                    }
                } else {
                    if (Mathf.Abs(dis) > 0.01f) {
                        // During a swing the controller does not move sideways; the model tilts
                        // 40° per lane width (40° at one full lane) and shifts locally instead.
                        playerAnimator.transform.localRotation = Quaternion.Euler(0, 0, 40 * currentTurn / laneWidth);
                        playerAnimator.transform.localPosition = new Vector3(currentTurn, playerAnimator.transform.localPosition.y, -0.3f);
                    } else {
                        playerAnimator.transform.localRotation = Quaternion.Euler(0, 0, 40 * targetTurn / laneWidth);
                        playerAnimator.transform.localPosition = new Vector3(currentTurn, playerAnimator.transform.localPosition.y, -0.3f);
                    }

                }

            }
            // Adds the jump, gravity or flight term computed above.
            move.y = move.y + desireSpeed;
            if (item == GameItem.JetPack || item == GameItem.Swing) {
                // Caps the flying height: the controller is clamped to jetpackHeight and vertical
                // motion stops.
                if (controller.transform.position.y >= jetpackHeight) {
                    Vector3 pos = controller.transform.position;
                    pos.y = jetpackHeight;
                    controller.transform.position = pos;
                    move.y = 0;
                }
            }

            if (item == GameItem.Swing) {
                // Keeps the coin collector on the swinging model.
                TrackerCoin.transform.position = playerAnimator.transform.position;
                TrackerCoin.transform.localRotation = playerAnimator.transform.localRotation;
            }
            controller.Move(move);
            // Distance grows by speed × time, regardless of how far the controller actually moved.
            GameUI.distance += speed * Time.deltaTime;
        } else if(isTurning){
            if(Vector3.Distance(controller.transform.position, turnPos.position) <= 0.8f){
                //Close enough: the turn is made
                isTurning = false;
                isTurn = false;
     
                // Snaps to the corner and turns the track yaw by the block's Direction, negative
                // for left; for example, yaw 0 with Direction 90 turning right becomes 90. The
                // lane resets to centre and the turn point becomes the new track origin.
                controller.transform.position = turnPos.position;
                BlockInfo info = turnPos.parent.GetComponent<BlockInfo>();
                rotateY = rotateY + ((isLeft ? -1 : 1) * Mathf.Abs(info.Direction));
                currentDirection = Quaternion.Euler(0, rotateY, 0) * Vector3.forward;
                controller.transform.forward = currentDirection;
                velocity = currentDirection;
				startPoint = turnPos.position;
				targetTurn = currentTurn = 0;
                Vector3 move = Time.deltaTime * speed * velocity;
                controller.Move(move);
                GameUI.distance += speed * Time.deltaTime;
            } else {
                // Not close enough yet: it steps toward the corner at speed × deltaTime while
                // easing the facing by 10° per step, so a 90° corner needs nine steps.
                Vector3 move = Vector3.MoveTowards(controller.transform.position, turnPos.position, speed * Time.deltaTime) - controller.transform.position;
                BlockInfo info = turnPos.parent.GetComponent<BlockInfo>();
                tmpRotateY = Mathf.MoveTowards(tmpRotateY, ((isLeft ? -1 : 1) * Mathf.Abs(info.Direction)) + rotateY, 10);
                Vector3 dirForward = Quaternion.Euler(0, tmpRotateY, 0) * Vector3.forward;
                controller.transform.forward = dirForward;
                controller.Move(move);
                GameUI.distance += speed * Time.deltaTime;
            }
        }
        // The chaser moves every running step, including during turns.
        MoveChaser();

    }

    /// <summary>
    /// Sweeps six rays from the last position along the movement since the previous call, at
    /// heights from +h/2 down to -h/3, where h is the controller height. Hits go to TriggerEnter so
    /// a long move does not pass through a trigger unseen.
    /// </summary>
    void Physic() { 
        Vector3 move = controller.transform.position - lastPos;
        for (int i = 0; i < 6; i++) {
            RaycastHit hit;
            if (Physics.Raycast(new Ray(lastPos + (3 - i) * controller.height / 6 * Vector3.up, move.normalized), out hit, move.magnitude)) {
                TriggerEnter(hit.collider);
            }
        }
        lastPos = controller.transform.position;
    }

    #region Coin Mechanic

    /// <summary>
    /// Hands the coin to a CoinMoving component; the flag is true only for magnet pickups.
    /// </summary>
    void MoveCoins(GameObject g,bool moveToPlayer) {
        CoinMoving coin = g.AddComponent<CoinMoving>();
        coin.IsMoveToPlayer = moveToPlayer;
    }

    #endregion
}

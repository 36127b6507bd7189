using UnityEngine;

public class light_control : MonoBehaviour
{
    public Light Light;
    float timeout = 0.5f;
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // timeout falls from 0.5 to 0.1, so the light stays lit for about 0.4 s and then goes
        // dark.
        if (timeout>0.1f)
        {
            timeout -= Time.deltaTime;
            Light.range = 15;
        }
        else{
            Light.range = 0f;
        }
        

    }
}

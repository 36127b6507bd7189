/*
 * Pushes every collider tagged CanDestroy within Radius once, adding a Rigidbody where missing,
 * then removes itself; the editor draws the radius in red.
 */
using UnityEngine;

public class PhysicalExplosion : MonoBehaviour {
    public float Radius;
    public float Force;

    private void Update()
    {
        Collider[] hitColliders = Physics.OverlapSphere(transform.position, Radius);
        for (int i = 0; i < hitColliders.Length; i++)
        {
            if (hitColliders[i].CompareTag("CanDestroy"))
            {
                // Objects without physics get a Rigidbody so the force can move them.
                if (!hitColliders[i].GetComponent<Rigidbody>())
                {
                    hitColliders[i].gameObject.AddComponent<Rigidbody>();
                }
                // An upwards modifier of 0 pushes straight out from the centre, weaker with
                // distance up to Radius.
                hitColliders[i].GetComponent<Rigidbody>().AddExplosionForce(Force, transform.position, Radius, 0.0f);
            }
        }
        // Removes the explosion about 0.2 s later; the force is applied once, on the first frame.
        Destroy(gameObject, 0.2f);
        enabled = false;
        
    }

    private void OnDrawGizmos()
    {
        Gizmos.color = Color.red;
        Gizmos.DrawWireSphere(transform.position, Radius);
    }
}

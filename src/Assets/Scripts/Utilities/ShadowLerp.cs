using UnityEngine;
//Follow target on ground level
public class ShadowLerp : MonoBehaviour
{
    public Transform target;
    public float speed; 
    
    /// <summary>
    /// Snaps each frame to the target's x and z at ground height 0, with no smoothing.
    /// </summary>
    void Update () 
    {
    this.transform.position = new Vector3(target.position.x,0,target.position.z); 
 
    }
}

using UnityEngine;

namespace AlsaZo {
/// <summary>
/// Editor visual aid; the radius is in world units, and the transform's scale does not affect it.
/// </summary>
public class GizmosDrawWireSphere : MonoBehaviour {

    public Color color  = Color.white;
    public float radius = 1f;

    /// <summary>
    /// Draws a wire sphere gizmo at this object's position
    /// </summary>
    public void OnDrawGizmos() {
        Gizmos.color = this.color;
        Gizmos.DrawWireSphere(this.transform.position, this.radius);
    }
}

}

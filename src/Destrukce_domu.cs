using UnityEngine;

/// <summary>
/// House that can be destroyed: at no life left it hides its mesh and breaks into its fractured
/// object, once.
/// </summary>
public class Destrukce_domu : MonoBehaviour
{
    public int life = 100;
    public GameObject MyFracturedObject;
    public float explodeForce = 300f;
    private bool destroyed = false;

    public void Damage(int damage)
    {
        if (destroyed) return;
        life -= damage;
        if (life > 0) return;
        destroyed = true;
        MeshRenderer m = GetComponent<MeshRenderer>();
        if (m != null) m.enabled = false;
        MyFracturedObject.SetActive(true);
        MyFracturedObject.GetComponent<FracturedObject>().Explode(transform.position, explodeForce);
        DroneGame.inst.processLightExplosion(transform.position, 0.9f);
    }
}

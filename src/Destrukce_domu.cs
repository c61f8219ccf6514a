using UnityEngine;

/// <summary>
/// House that can be destroyed: at no life left it hides its mesh, turns its colliders off and
/// breaks into its fractured object, whose chunks it shows, once.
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
        foreach (Collider c in GetComponents<Collider>()) c.enabled = false;
        MyFracturedObject.SetActive(true);
        FracturedObject fo = MyFracturedObject.GetComponent<FracturedObject>();
        fo.Explode(transform.position, explodeForce);
        foreach (FracturedChunk chunk in fo.ListFracturedChunks) chunk.GetComponent<MeshRenderer>().enabled = true;
        DroneGame.inst.processLightExplosion(transform.position, 0.9f);
    }
}

using UnityEngine;

/// <summary>
/// Keeps its rigidbody afloat at the water level; once inactive, the body sinks.
/// </summary>
public class Buoyancy2 : MonoBehaviour
{
    public bool inactive = false;
    public float waterLevel = 0f;

    void FixedUpdate()
    {
        Rigidbody rb = GetComponent<Rigidbody>();
        if (inactive || rb == null) return;
        float depth = waterLevel - transform.position.y;
        if (depth > 0)
        {
            rb.AddForce(-Physics.gravity * (1 + depth) - Vector3.up * rb.velocity.y, ForceMode.Acceleration);
        }
    }
}

// Replacement for the fracturing asset's FracturedObject and FracturedChunk: an object's chunks
// are its child chunks, held by kinematic bodies until an explosion or an impact frees them.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class FracturedObject : MonoBehaviour
{
    public List<FracturedChunk> ListFracturedChunks => GetComponentsInChildren<FracturedChunk>(true).ToList();

    /// <summary>Frees every chunk and pushes it away from position.</summary>
    public void Explode(Vector3 position, float force)
    {
        foreach (var chunk in ListFracturedChunks) chunk.Free(position, force, 0);
    }
}

public class FracturedChunk : MonoBehaviour
{
    public bool IsDetachedChunk;

    internal void Free(Vector3 position, float force, float radius)
    {
        IsDetachedChunk = true;
        Rigidbody rb = GetComponent<Rigidbody>();
        if (rb == null) return;
        rb.isKinematic = false;
        rb.AddExplosionForce(force, position, radius, 0, ForceMode.Impulse);
    }

    /// <summary>Frees the chunks of this object within radius of position and pushes them, the already free ones too where asked.</summary>
    public void Impact(Vector3 position, float force, float radius, bool alsoImpactFreeChunks)
    {
        FracturedObject owner = GetComponentInParent();
        var chunks = owner != null ? owner.ListFracturedChunks : new List<FracturedChunk> { this };
        foreach (var chunk in chunks)
            if (Vector3.Distance(chunk.transform.position, position) <= radius && (!chunk.IsDetachedChunk || alsoImpactFreeChunks))
                chunk.Free(position, force, radius);
    }

    FracturedObject GetComponentInParent()
    {
        for (Transform t = transform.parent; t != null; t = t.parent)
            if (t.GetComponent<FracturedObject>() != null) return t.GetComponent<FracturedObject>();
        return null;
    }
}

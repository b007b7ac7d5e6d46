/*
 * When a collider entering this trigger has an ICollectable, collects it and passes this object as
 * the collector; other colliders are ignored.
 */
using UnityEngine;

public class PlayerCollector : MonoBehaviour
{
    private void OnTriggerEnter2D(Collider2D collision)
    {
        var collectable = collision.GetComponent<ICollectable>();
        if (collectable == null)
        {
            return;
        }

        collectable.Collect(gameObject);
    }
}

/*
 * Moves the object along its local up at BulletSpeed units per second and destroys it once _frames
 * reaches LifespanFrames, so 30 allows 31 moving frames.
 */
using UnityEngine;

public class BulletController : MonoBehaviour
{
    protected int _frames;
    public int LifespanFrames = 30;

    public float BulletSpeed = 20;
    public float Damage = 5;

    void Start()
    {
        _frames = 0;
    }

    void Update()
    {
        transform.Translate(Vector3.up * BulletSpeed * Time.deltaTime, Space.Self);
        if (_frames < LifespanFrames)
            _frames++;
        else
            DestroyProjectile();
    }

    public virtual void DestroyProjectile()
    {
        Destroy(gameObject);
    }
}

/*
 * Homing projectile: each frame it turns to face Target, each physics step moves it straight at
 * Target, and after 40 frames it explodes.
 */
using UnityEngine;

public class MissileController : BulletController
{
    private Rigidbody2D _rb2d;
    private Animator _animator;

    public GameObject Target;
    
    public float MissileSpeed = 10;
    

    void Start()
    {
        _rb2d = GetComponent<Rigidbody2D>();
        _animator = GetComponent<Animator>();

        // Start overwrites these values, so any lifespan or damage set elsewhere is replaced by 40
        // frames and 25.
        _frames = 0;
        LifespanFrames = 40;
        Damage = 25;
    }

    // Update is called once per frame
    void Update()
    {
        if(Target != null)
        {
            var targetDirection = Target.transform.position - transform.position;
            var z = Mathf.Atan2(targetDirection.y, targetDirection.x) * Mathf.Rad2Deg;
            transform.eulerAngles = new Vector3(0, 0, z);
        }

        // Lifespan is counted in rendered frames, not seconds: 40 frames last about 0.67 s at 60
        // fps.
        if (_frames < LifespanFrames)
        {
            _frames++;
        }
        else
        {
            DestroyProjectile();
        }
    }

    private void FixedUpdate()
    {
        if(Target != null)
        {
            var targetDirection = Target.transform.position - transform.position;
            // Inside FixedUpdate, Time.deltaTime equals the fixed timestep. With no Target, this
            // step does not move the missile.
            transform.Translate(targetDirection.normalized * MissileSpeed * Time.deltaTime, Space.World);
        }
    }

    public override void DestroyProjectile()
    {
        // Fires the "Explode" animator trigger before the base class handles destruction.
        _animator.SetTrigger("Explode");
        base.DestroyProjectile();
    }
}

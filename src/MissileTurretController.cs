/*
 * Missile turret: a trigger circle of radius Range collects objects tagged Enemy, and once every
 * LockOnSpeed seconds it fires a homing missile at the nearest one within Range. _targets is
 * filled on trigger enter and emptied on trigger exit.
 */
using System.Collections.Generic;
using UnityEngine;

public class MissileTurretController : MonoBehaviour
{
    public float LockOnSpeed = 1;
    public float Range = 5;

    public GameObject MissileObject;

    private List<GameObject> _targets;
    private Animator _animator;
    private CircleCollider2D _collider;
    private float _lockOnBuffer = 0;
    private SoundEffectsManager _sounds;

    private void Awake()
    {
        _targets = new List<GameObject>();
        _animator = GetComponent<Animator>();
        _collider = GetComponent<CircleCollider2D>();
        // The trigger radius is set from Range at wake, so later changes to Range do not resize
        // it.
        _collider.radius = Range;

        var tileController = GameObject.FindGameObjectWithTag("TileController");
        _sounds = tileController.GetComponent<SoundEffectsManager>();
    }

    private void Update()
    {
        // Firing only happens on the frame the buffer is exactly 0, right after a reset. Example:
        // a LockOnSpeed of 1 at 60 fps resets about every 60 frames, so at most about one missile
        // per second, and a target that arrives between resets waits for the next one.
        if(_lockOnBuffer >= LockOnSpeed)
        {
            _lockOnBuffer = 0;
        }

        if(_lockOnBuffer == 0 && _targets.Count > 0)
        {
            var target = AcquireTarget();
            if (target != null) ShootAtTarget(target);
        }

        _lockOnBuffer += Time.deltaTime;
    }

    private GameObject AcquireTarget()
    {
        GameObject lowestGameObject = null;
        // Because the search starts from Range, enemies at exactly Range or farther are never
        // picked, and the method returns null.
        var lowestDistance = Range;

        foreach (var obj in _targets)
        {
            var distance = Vector2.Distance(transform.position, obj.transform.position);
            if (distance < lowestDistance)
            {
                lowestGameObject = obj;
                lowestDistance = distance;
            }
        }

        return lowestGameObject;
    }
    private void ShootAtTarget(GameObject target)
    {
        _sounds.PlaySoundEffect(SoundEffectAction.Missile);
        _animator.SetTrigger("Fire");
        // The missile is created as a child of the turret and told which enemy to home on.
        Instantiate(MissileObject, transform).GetComponent<MissileController>().Target = target;
    }

    private void OnTriggerEnter2D(Collider2D col)
    {
        if(col.CompareTag("Enemy") && !_targets.Contains(col.gameObject))
        {
            _targets.Add(col.gameObject);
        }
    }

    private void OnTriggerExit2D(Collider2D col)
    {
        if (col.CompareTag("Enemy") && _targets.Contains(col.gameObject))
        {
            _targets.Remove(col.gameObject);
        }
    }

}

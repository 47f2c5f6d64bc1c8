/*
 * Gun turret: a trigger circle of radius Range collects Enemy-tagged objects, and once every
 * LockOnSpeed seconds it aims at and shoots the nearest one inside Range. Aiming picks one of five
 * sprites, mirrored as needed, for eight 45-degree directions, and turns the animator off so it
 * keeps that frame. The animator is turned back on at a firing window with no tracked targets. The
 * same angle rotates the spawned bullet.
 */
using System.Collections.Generic;
using UnityEngine;

public class TurretController : MonoBehaviour
{
    public Sprite NorthSprite;
    public Sprite NorthSideSprite;
    public Sprite SideSprite;
    public Sprite SouthSideSprite;
    public Sprite SouthSprite;
    public GameObject BulletObject;

    public float LockOnSpeed = 1;
    public float Range = 5;

    private List<GameObject> _targets;
    private Animator _animator;
    private SpriteRenderer _spriteRenderer;
    private CircleCollider2D _collider;
    private float _lockOnBuffer = 0;
    private SoundEffectsManager _sounds;

    private void Awake()
    {
        _targets = new List<GameObject>();
        _animator = GetComponentInChildren<Animator>();
        _spriteRenderer = GetComponentInChildren<SpriteRenderer>();
        _collider = GetComponent<CircleCollider2D>();
        // The radius is set once at wake, so changing Range later does not resize the trigger.
        _collider.radius = Range;

        var tileController = GameObject.FindGameObjectWithTag("TileController");
        _sounds = tileController.GetComponent<SoundEffectsManager>();
    }

    private void Update()
    {
        // Firing is only checked on the frame the buffer is exactly 0, right after a reset, so
        // shots come at most about once per LockOnSpeed seconds.
        if(_lockOnBuffer >= LockOnSpeed)
        {
            _lockOnBuffer = 0;
        }

        if(_lockOnBuffer == 0)
        {
            if(_targets.Count > 0)
            {
                var target = AcquireTarget();
                var angle = PointToTarget(target);
                if (target != null) ShootAtTarget(angle);
            }
            else
            {
                // With no tracked enemies at a firing window, the idle animation resumes; if
                // enemies are tracked but all are out of Range, the animator is left as it was.
                _animator.enabled = true;
            }
        }

        _lockOnBuffer += Time.deltaTime;
    }

    private GameObject AcquireTarget()
    {
        GameObject lowestGameObject = null;
        // Because the search starts from Range, enemies at Range or farther are skipped, and null
        // is returned.
        var lowestDistance = Range;

        foreach(var obj in _targets)
        {
            var distance = Vector2.Distance(transform.position, obj.transform.position);
            if(distance < lowestDistance)
            {
                lowestGameObject = obj;
                lowestDistance = distance;
            }
        }

        return lowestGameObject;
    }

    private float PointToTarget(GameObject target) // Uses the available sprites to point the turret towards the selected target in one of eight directions
    {
        // With no target, the sprite and animator are left unchanged.
        if (target == null) return 0;

        _animator.enabled = false;

        var direction = target.transform.position - transform.position;
        // Atan2 gives degrees from -180 to 180, with 0 pointing right and 90 pointing up, and each
        // branch covers 45 degrees centred on a compass direction. Example: a target up and to the
        // right at (1, 1) gives 45, which selects NorthSideSprite flipped.
        var angle = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg;
        // Both ends of the range meet here, so this left-facing branch covers 157.5 up to 180 and
        // -180 to just below -157.5.
        if(angle >= 157.5f || angle < -157.5f)
        {
            _spriteRenderer.sprite = SideSprite;
            _spriteRenderer.flipX = false;
        }
        else if(angle >= -157.5f && angle < -112.5f)
        {
            _spriteRenderer.sprite = SouthSideSprite;
            _spriteRenderer.flipX = false;
        }
        else if(angle >= -112.5f && angle < -67.5f)
        {
            _spriteRenderer.sprite = SouthSprite;
            _spriteRenderer.flipX = false;
        }
        else if(angle >= -67.5f && angle < -22.5f)
        {
            _spriteRenderer.sprite = SouthSideSprite;
            _spriteRenderer.flipX = true;
        }
        else if(angle >= -22.5f && angle < 22.5f)
        {
            _spriteRenderer.sprite = SideSprite;
            _spriteRenderer.flipX = true;
        }
        else if(angle >= 22.5f && angle < 67.5f)
        {
            _spriteRenderer.sprite = NorthSideSprite;
            _spriteRenderer.flipX = true;
        }
        else if(angle >= 67.5f && angle < 112.5f)
        {
            _spriteRenderer.sprite = NorthSprite;
            _spriteRenderer.flipX = true;
        }
        else if(angle >= 112.5f && angle < 157.5f)
        {
            _spriteRenderer.sprite = NorthSideSprite;
            _spriteRenderer.flipX = false;
        }

        return angle;
    }

    private void ShootAtTarget(float angle)
    {
        _sounds.PlaySoundEffect(SoundEffectAction.Turret);
        // Subtracting 90 turns the bullet's local up axis toward the target: an angle of 0 gives a
        // rotation of -90, which points the up axis to the right.
        Instantiate(BulletObject, transform.position, Quaternion.Euler(new Vector3(0, 0, angle - 90)));
    }

    private void OnTriggerEnter2D(Collider2D col)
    {
        // The Contains check keeps each enemy object in the list at most once.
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

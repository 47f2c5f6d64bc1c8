/*
 * Drives a melee enemy along an A* node chain toward Target and damages its HealthController when
 * close. NodePath is set elsewhere; here it is only advanced or cleared. FixedUpdate moves toward
 * the current node, follows ToNode within 0.05 units, and runs Attack, which keeps a cooldown in
 * _hadAttacked and _attackBuffer. Update mirrors _isMoving and _isAttacking onto the Animator, and
 * bullet triggers lower Health and destroy the enemy at zero.
 */
using System;
using UnityEngine;

public class BaseEnemyController : MonoBehaviour
{
    public float AttackRange = 0.8f;
    public float AttackSpeed = 1;
    public float AttackDamage = 10;

    public float Health = 25;

    public float speed = 1;

    private Animator _animator;

    private bool _isMoving;
    private bool _isAttacking;
    private bool _hadAttacked;

    private float _attackBuffer = 0;

    public GameObject Target;
    public WorldTileController TileController;

    //Recalculate A* algorithm when is the player's position is greater than threshold value
    private float _playerDistanceRecalculateThreshold = 5;
    public bool PrintDebug = false;

    [HideInInspector]
    public AstarNode NodePath;
    [HideInInspector]
    public Vector2Int SavedTargetPosition;

    private void Start()
    {
        _animator = GetComponent<Animator>();

        // The int overload excludes the maximum, so each enemy gets a threshold from 6 to 14.
        _playerDistanceRecalculateThreshold = UnityEngine.Random.Range(6, 15);
    }

    private bool RecalculatePathBasedOnPlayerLocation()
    {
        Vector2Int enemyPos = TileController.WorldPosToNodePos(transform.position);
        Vector2Int playerPos = TileController.WorldPosToNodePos(Target.transform.position);

        float playerDistance = AStarPathFinding.GridDistance(enemyPos, playerPos);
        float savedTargetDistance = AStarPathFinding.GridDistance(enemyPos, SavedTargetPosition);

        // Multiplying grid cost by 0.1 gives roughly tiles: a player 8 straight tiles from
        // SavedTargetPosition gives 80 * 0.1 = 8, which exceeds a threshold of 6, so recalculation
        // is requested if the player is also nearer than the saved target.
        bool playerIsNearer = playerDistance < savedTargetDistance;
        if(playerIsNearer && 
           AStarPathFinding.GridDistance(playerPos, SavedTargetPosition) * 0.1f > _playerDistanceRecalculateThreshold)
        {
            return true;
        }
        return false;
    }

    public bool CheckIfAstarRecalculation()
    {
        // A path is requested only once WorldNodes exists; a missing path always asks for one,
        // otherwise player movement decides.
        return TileController.WorldNodes != null &&
            (NodePath == null || RecalculatePathBasedOnPlayerLocation());
    }

    void FixedUpdate()
    {
        //Recalculate the path if the conditions are fulfilled
        if(TileController.WorldNodes != null && NodePath != null)
        {
            RecalculatePathBasedOnPlayerLocation();
        }

        if(PrintDebug)
        {
            Vector2Int pos = TileController.WorldPosToNodePos(transform.position);

            Debug.Log($"{Time.time}: {string.Format("({0}, {1})", pos.x, pos.y)}");
        }

        // Movement needs a following node; when NodePath becomes the chain's last node it is
        // cleared, so the enemy stops on the node before the goal cell.
        if(NodePath != null && NodePath.ToNode != null)
        {
            //Current movement to the enemy using the path
            Vector3 nodePosition = new Vector3(
                TileController.WorldNodes[NodePath.NodePosition.x, NodePath.NodePosition.y].WorldPosition.x,
                TileController.WorldNodes[NodePath.NodePosition.x, NodePath.NodePosition.y].WorldPosition.y,
                transform.position.z);
            // z comes from the transform, so only x and y follow the node's WorldPosition.
            transform.position = Vector3.MoveTowards(transform.position, nodePosition, Time.fixedDeltaTime * speed);
            _isMoving = true;

            //Check the distance between the enemy and the node.
            //If the distance is close enough, move the enemy to the next A* node
            float nodeDistance = Vector2.Distance(transform.position, 
                TileController.WorldNodes[NodePath.NodePosition.x, NodePath.NodePosition.y].WorldPosition);
            if(nodeDistance < 0.05f)
            {
                NodePath = NodePath.ToNode;
                _isMoving = false;
            }
        }
        else
        {
            NodePath = null;
        }

        // Attack runs every physics step, even without a path.
        Attack(Target);
    }

    void Update()
    {
        //Control animations

        //Moving
        bool isMovingAnimation = _animator.GetBool("IsMoving");
        // SetBool is called only when the wanted state differs from the Animator's current value.
        if (_isMoving)
        {
            if(!isMovingAnimation)
                _animator.SetBool("IsMoving", true);
        }
        else
        {
            if (isMovingAnimation)
                _animator.SetBool("IsMoving", false);
        }

        //Attacking
        bool isAttackingAnimation = _animator.GetBool("IsAttacking");
        if (_isAttacking)
        {
            Debug.Log("Trigger attack animation");
            if (!isAttackingAnimation)
                _animator.SetBool("IsAttacking", true);
        }
        else
        {
            if (isAttackingAnimation)
                _animator.SetBool("IsAttacking", false);
        }
    }

    private void Attack(GameObject target)
    {
        if(target != null)
        {
            // After a hit the buffer already holds one deltaTime, so each later call adds another
            // and clears _isAttacking; inside FixedUpdate deltaTime is the fixed step, so with
            // AttackSpeed 1 and a 0.02 step the cooldown lasts about 50 steps.
            if (_hadAttacked)
            {
                if (_attackBuffer > 0)
                {
                    _isAttacking = false;
                    _attackBuffer += Time.deltaTime;
                }
            }

            if(_hadAttacked && _attackBuffer >= AttackSpeed)
            {
                _hadAttacked = false;
                _attackBuffer = 0;
            }

            //Make sure the enemy isn't already attacking and isn't still on cooldown
            if (!_isAttacking && _attackBuffer == 0)
            {
                HealthController healthController = target.GetComponent<HealthController>();

                float distance = Vector2.Distance(target.transform.position, transform.position);

                // Range is measured between transform positions in world units, not grid cells.
                if(healthController != null && distance <= AttackRange)
                {
                    healthController.Health -= AttackDamage;
                    _isAttacking = true;
                    _hadAttacked = true;
                    _attackBuffer += Time.deltaTime;
                }
            }
        }
    }

    private void OnTriggerEnter2D(Collider2D col)
    {
        Debug.Log("Hit!");
        if (col.CompareTag("WeaponBullet"))
        {
            BulletController currentBullet = col.gameObject.GetComponent<BulletController>();
            // Only colliders tagged WeaponBullet apply BulletController damage; the health check
            // below runs on every trigger entry.
            Health -= currentBullet.Damage;
            currentBullet.DestroyProjectile();
        }
        //Destroy the enemy GameObject if it runs out of health
        if (Health <= 0)
        {
            Destroy(gameObject);
        }
    }
}

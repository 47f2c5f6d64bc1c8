using UnityEngine;

public class MovementController : MonoBehaviour
{
    public float MoveSpeed = 10f;

    protected Animator _animator;

    public WorldTileController TileController;

    // Start is called before the first frame update
    void Start()
    {
        _animator = gameObject.GetComponent<Animator>();
    }

    // Update is called once per frame
    void Update()
    {
        MovementLogic();
    }

    private Vector2 _lowerBound, _upperBound;

    //Used for control movement
    protected virtual void MovementLogic()
    {
        //Make sure the bounds are set
        if (_upperBound == Vector2.zero)
        {
            Camera worldCamera = Camera.main;

            _lowerBound = worldCamera.ScreenToWorldPoint(
                new Vector2(0, 0)) +
                Vector3.one * 0.5f;

            _upperBound = worldCamera.ScreenToWorldPoint(
                new Vector2(Screen.width, Screen.height)) -
                Vector3.one * 0.5f;
        }

        var moveX = Input.GetAxis("Horizontal");
        var moveY = Input.GetAxis("Vertical");

        //vector.ClampMagnitude keeps the object from moving faster in diagonals
        var movementVector = Vector3.ClampMagnitude(new Vector3(moveX, moveY), 1)
                                       *
                                          MoveSpeed *
                                            Time.deltaTime;

        //Check if the player walks on an empty space or not
        Vector2Int worldPos = TileController.WorldPosToNodePos(transform.position + movementVector);
        if (TileController.WorldNodes[worldPos.x, worldPos.y].IsWalkable)
        {
            transform.Translate(movementVector);
        }

        //Animation Logic
        var isMoving = _animator.GetBool("IsMoving");
        // The animator flag is written only when it changes.
        if (movementVector != Vector3.zero)
        {
            if (!isMoving)
            {
                _animator.SetBool("IsMoving", true);
            }
        }
        else
        {
            if (isMoving)
            {
                _animator.SetBool("IsMoving", false);
            }
        }

        //X-Axis Bounds
        if(transform.position.x < _lowerBound.x)
        {
            // Assigning a Vector2 sets z to 0.
            transform.position = new Vector2(_lowerBound.x, transform.position.y);
        }
        else if(transform.position.x > _upperBound.x)
        {
            transform.position = new Vector2(_upperBound.x, transform.position.y);
        }

        //Y-Axis Bounds
        if(transform.position.y < _lowerBound.y)
        {
            transform.position = new Vector2(transform.position.x, _lowerBound.y);
        }
        else if (transform.position.y > _upperBound.y)
        {
            transform.position = new Vector2(transform.position.x, _upperBound.y);
        }
    }
}

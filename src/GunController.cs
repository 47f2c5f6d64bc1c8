using UnityEngine;

[RequireComponent(typeof(Transform), typeof(GameObject))]
public class GunController : ItemController
{
    public GameObject BulletPrefab;
    public float RateOfFire = 0.25f;
    private float _savedTime;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        RotationLogic();

        // Fire input is ignored until RateOfFire seconds pass since the last shot. The timer
        // starts at zero, so the first shot also waits.
        if(_savedTime < RateOfFire)
        {
            _savedTime += Time.deltaTime;
            return;
        }


        // GetButtonDown means holding the button does not repeat shots.
        if (Input.GetButtonDown("Fire1"))
        {
            Instantiate(BulletPrefab, transform.position, transform.rotation);
            SoundManager.PlaySoundEffect(SoundEffectAction.Pistol);
            _savedTime = 0;
        }
    }
}

/*
 * Shows Health as a fraction of its starting value on HealthBar and loads scene index 2 once
 * Health is zero or below.
 */
using UnityEngine;
using UnityEngine.UI;

public class HealthController : MonoBehaviour
{
    public float Health = 50;

    private float _startingHealth;

    public Image HealthBar;

    void Start()
    {
        _startingHealth = Health;
    }

    void Update()
    {
        HealthBar.fillAmount = Health / _startingHealth;

        if(Health <= 0)
        {
            UnityEngine.SceneManagement.SceneManager.LoadScene(2);
        }
    }
}

/*
 * Oscillates the orthographic size between ZoomRange.x and ZoomRange.y. PingPong over the span
 * gives a back-and-forth offset driven by time multiplied by Speed.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class MainMenuCamera : MonoBehaviour
{
    public Vector2 ZoomRange = new Vector2(5, 10);
    public float Speed = 1;
    Camera _mainCamera;


    void Start()
    {
        _mainCamera = GetComponent<Camera>();
    }

    void Update()
    {
        _mainCamera.orthographicSize = ZoomRange.x + Mathf.PingPong(Time.time * Speed, ZoomRange.y - ZoomRange.x);
    }
}

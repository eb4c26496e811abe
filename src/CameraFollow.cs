/*
 * Smoothly trails the player from a fixed direction and distance, keeping the starting rotation.
 */
using UnityEngine;

public class CameraFollow : MonoBehaviour
{
    [Header("主角跟随")]
    public Transform camera_this;
    public Transform player;
    private Vector3 offset;
    public float camDistance;
    private Quaternion camera_Quaternion;

    void Start()
    {
        offset = new Vector3(0.15f, 11.01f, -12.4f);//根据角度确定的偏移向量
        camDistance = 12f;
        camera_Quaternion = camera_this.rotation;
    }

    void Update()
    {
        // The offset is normalised and rescaled, so camDistance alone sets how far from the player
        // the camera sits.
        camera_this.position = Vector3.Lerp(camera_this.position, (offset.normalized) * camDistance + player.position, 10 * Time.deltaTime);

        camera_this.rotation = camera_Quaternion;
    }
}

using UnityEngine;

public class CameraFollowScript : MonoBehaviour
{
    public static CameraFollowScript instance;

    public Vector3 Offset;

    private void Start()
    {
        instance = this;
    }

    /// <summary>
    /// Stays at Offset turned by the player's rotation, facing the player's way.
    /// </summary>
    private void LateUpdate()
    {
        Transform Player = PlayerScript.instance.transform;
        transform.position = Player.position + Player.rotation * Offset;
        transform.rotation = Player.rotation;
    }
}

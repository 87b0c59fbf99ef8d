using UnityEngine;

/// <summary>
/// The perspective camera that looks at the battle on the z = 0 plane from cameraDist in front
/// of it.
/// </summary>
public class WorldCamera : VoSingleton<WorldCamera>
{
    public new Camera camera;
    public float cameraDist = 10f;
    public CameraShaker shaker;

    /// <summary>
    /// The point on the plane the camera centres on; setting it moves the camera there, cameraDist
    /// back along -z.
    /// </summary>
    public Vector3 position
    {
        get
        {
            Vector3 p = this.camera.transform.position;
            return new Vector3(p.x, p.y, 0f);
        }
        set
        {
            this.camera.transform.position = new Vector3(value.x, value.y, -this.cameraDist);
        }
    }

    /// <summary>
    /// Registers this camera and, where they are not set, takes the Camera on this object or
    /// below it and gives it a shaker.
    /// </summary>
    public override void Awake()
    {
        base.Awake();
        if (this.camera == null) this.camera = this.GetComponentInChildren<Camera>();
        if (this.shaker == null && this.camera != null) this.shaker = this.camera.GetComponent<CameraShaker>() ?? this.camera.gameObject.AddComponent<CameraShaker>();
    }

    /// <summary>
    /// Where the ray through the screen point meets the z = 0 plane.
    /// </summary>
    public Vector3 GetWorldPos(Vector2 screenPoint)
    {
        Vector3 world = this.camera.ScreenToWorldPoint(new Vector3(screenPoint.x, screenPoint.y, -this.camera.transform.position.z));
        return new Vector3(world.x, world.y, 0f);
    }
}

using UnityEngine;

/// <summary>
/// Shakes its object (the camera) by adding an offset that swings and dies down, and takes the
/// offset away again when the shake ends; a new shake replaces the running one.
/// </summary>
public class CameraShaker : MonoBehaviour
{
    private ShakeDefinition shake;
    private float strength;
    private float elapsed;
    private Vector3 offset;

    /// <summary>
    /// Starts a shake; magnitude scales the definition's, so 1 keeps it as defined.
    /// </summary>
    public void Shake(ShakeDefinition definition, float magnitude = 1f)
    {
        this.shake = definition;
        this.strength = definition.magnitude * magnitude;
        this.elapsed = 0f;
    }

    private void Update()
    {
        if (this.shake == null) return;
        this.transform.localPosition -= this.offset;
        this.elapsed += Time.deltaTime;
        float left = 1f - this.elapsed / this.shake.duration;
        if (left <= 0f)
        {
            this.offset = Vector3.zero;
            this.shake = null;
            return;
        }
        float phase = this.elapsed * this.shake.frequency * 2f * Mathf.PI;
        this.offset = new Vector3(Mathf.Sin(phase), Mathf.Cos(phase * 1.3f), 0f) * (this.strength * left);
        this.transform.localPosition += this.offset;
    }
}

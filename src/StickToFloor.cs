using UnityEngine;

[ExecuteInEditMode]
public class StickToFloor : MonoBehaviour {
    private const float _cHardSetOffset = 0.025f;
    private Vector3 origin;
    private Vector3 point;
    public LayerMask layerMask;
    public float fadeDistance;
    private Vector3 previous;
    private RaycastHit hitInfo;
    public Transform _shadowCastingEntity;
    private float _usToOriginDist;

    public StickToFloor() {
        fadeDistance = 1f;
    }

    private void Start() {
        point = new Vector3(0f, 0f, 0f);
        hitInfo = new RaycastHit();
        previous = Vector3.zero;
    }

    private void Update() {
        if (Vector3.Distance(previous, base.transform.parent.position) < 0.001f) {
            return;
        }

        if (_shadowCastingEntity == null) {
            origin = base.transform.parent.position;
            origin.y += 1f;
        } else {
            origin = base.transform.parent.position;
            origin.y = _shadowCastingEntity.position.y;
            _usToOriginDist = origin.y - base.transform.parent.position.y;
        }

        if (Physics.Raycast(origin, -Vector3.up, out hitInfo, fadeDistance, layerMask)) {
            Debug.DrawLine(origin, hitInfo.point, Color.green, 1f);

            Vector3 forward = base.transform.parent.forward;
            forward.y = 0f;
            GetComponent<Renderer>().enabled = true;

            point = hitInfo.point;
            point.y += 0.025f; // somewhat arbitrary offset to stop it z fighting with the floor
            // change the rotation to point at the intersection point, after rotating to point with the normal instead of the up vector.
            // the models forward is assume to be the z axis, or (0,0,1)
            base.transform.rotation = Quaternion.FromToRotation(Vector3.up, hitInfo.normal) * Quaternion.LookRotation(forward.normalized);
            base.transform.position = point;

            // fade out as it gets further from the floor
            Color color = GetComponent<Renderer>().sharedMaterial.color;
            color.a = 1f - Mathf.Clamp01((hitInfo.distance - 1f) / (fadeDistance + _usToOriginDist));

            if (Application.isPlaying) {
                GetComponent<Renderer>().material.color = color;
            } else {
                GetComponent<Renderer>().sharedMaterial.color = color;
            }
        } else {
            GetComponent<Renderer>().enabled = false;
            Debug.DrawLine(origin, origin + -Vector3.up * 100f, Color.red, 1f);
        }

        previous = base.transform.parent.position;
    }
}

using UnityEngine;

[ExecuteInEditMode]
public class AllignToFloor : MonoBehaviour {
    private const float _cHardSetOffset = 0.025f;
    private Vector3 origin;
    public LayerMask layerMask;
    private Vector3 previous;
    private RaycastHit hitInfo;
    public Transform _shadowCastingEntity;
    private float _usToOriginDist;

    public AllignToFloor() {
    }

    private void Start() {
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

        if (Physics.Raycast(origin, -Vector3.up, out hitInfo, _usToOriginDist + 1f, layerMask)) {
            Vector3 forward = base.transform.parent.forward;
            forward.y = 0f;

            // change the rotation to point at the intersection point, after rotating to point with the normal instead of the up vector.
            // the models forward is assume to be the z axis, or (0,0,1)
            base.transform.rotation = Quaternion.FromToRotation(Vector3.up, hitInfo.normal) * Quaternion.LookRotation(forward.normalized);
        }

        previous = base.transform.parent.position;
    }
}

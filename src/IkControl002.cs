/*
 * Casts four rays every physics step from fixed offsets around the object and feeds the hits to
 * the Animator's IK goals for both hands and feet. FixedUpdate stores each hit's point and a
 * rotation facing its surface normal, and sets that limb's weight to 1. OnAnimatorIK applies
 * whatever is stored during the Animator's IK pass. Update only draws the same rays in the Scene
 * view.
 */
using UnityEngine;

public class IkControl002: MonoBehaviour {
    private RaycastHit _RHHit;
    private RaycastHit _LHHit;
    private RaycastHit _RFHit;
    private RaycastHit _LFHit;
    /// <summary>
    /// Written only by FixedUpdate on a hit. Until then they hold their serialized values, but the
    /// limb's weight is still 0, so they have no effect.
    /// </summary>
    public Vector3 _RHPos;
    public Vector3 _LHPos;
    public Vector3 _RFPos;
    public Vector3 _LFPos;
    public Quaternion _RHRot;
    public Quaternion _LHRot;
    public Quaternion _RFRot;
    public Quaternion _LFRot;
    private Animator _Anim;
    private float _RHWeight;
    private float _LHWeight;
    private float _RFWeight;
    private float _LFWeight;

    private void Start()
    {
        // Cached once here. OnAnimatorIK uses it without a null check, so the object needs an
        // Animator.
        _Anim = GetComponent<Animator>();
    }

    private void Update()
    {
        // Draws the hand rays FixedUpdate casts. The drawn length is the direction vector's, about
        // 1.06 units, not the 3 units used by the cast.
        Debug.DrawRay(transform.position + new Vector3(0, 2, 0.3f), -Vector3.up + new Vector3(-0.35f, 0f, 0f), Color.red);
        Debug.DrawRay(transform.position + new Vector3(0, 2, 0.3f), -Vector3.up + new Vector3(0.35f, 0f, 0f), Color.red);

        // Foot rays start 0.3 up and 0.3 to either side, and point along world forward rather than
        // the object's facing.
        Debug.DrawRay(transform.position + new Vector3(0.3f, 0.3f, 0f), Vector3.forward , Color.blue);
        Debug.DrawRay(transform.position + new Vector3(-0.3f, 0.3f, 0f), Vector3.forward , Color.blue);
    }

    /// <summary>
    /// This runs only when an IK pass is enabled on the Animator layer. A goal has weight 0 until its
    /// cast first hits; then weight 1 pulls it to the stored point every frame, whether or not the
    /// last cast hit.
    /// </summary>
    private void OnAnimatorIK()
    {
        _Anim.SetIKPosition(AvatarIKGoal.RightHand, _RHPos);
        _Anim.SetIKPositionWeight(AvatarIKGoal.RightHand, _RHWeight);
        _Anim.SetIKRotation(AvatarIKGoal.RightHand,_RHRot);
        _Anim.SetIKRotationWeight(AvatarIKGoal.RightHand, _RHWeight);


        _Anim.SetIKPosition(AvatarIKGoal.LeftHand, _LHPos);
        _Anim.SetIKPositionWeight(AvatarIKGoal.LeftHand, _LHWeight);
        _Anim.SetIKRotation(AvatarIKGoal.LeftHand, _LHRot);
        _Anim.SetIKRotationWeight(AvatarIKGoal.LeftHand, _LHWeight);


        // Feet get position goals only, so they keep their animated rotation.
        _Anim.SetIKPosition(AvatarIKGoal.RightFoot, _RFPos);
        _Anim.SetIKPositionWeight(AvatarIKGoal.RightFoot, _RFWeight);

        _Anim.SetIKPosition(AvatarIKGoal.LeftFoot, _LFPos);
        _Anim.SetIKPositionWeight(AvatarIKGoal.LeftFoot, _LFWeight);
    }

    private void FixedUpdate()
    {
        // Offsets and directions are world-space, so the rays do not turn with the object. This
        // ray starts 2 up and 0.3 forward, leans toward -x, and a hit within 3 units becomes the
        // left hand's goal.
        if (Physics.Raycast(transform.position + new Vector3(0, 2, 0.3f),
            -Vector3.up + new Vector3(-0.35f, 0f, 0f), out _LHHit, 3))
        {
            _LHPos = _LHHit.point;
            _LHWeight = 1.0f;
            // Turns the forward axis onto the surface normal, so the hand's forward points out of
            // the surface it touches.
            _LHRot = Quaternion.FromToRotation(Vector3.forward, _LHHit.normal);
        }
        if (Physics.Raycast(transform.position + new Vector3(0, 2, 0.3f),
            -Vector3.up + new Vector3(0.35f, 0f, 0f), out _RHHit, 3))
        {

            _RHPos = _RHHit.point;
            _RHWeight = 1.0f;
            _RHRot = Quaternion.FromToRotation(Vector3.forward, _RHHit.normal);
             
        }

        if (Physics.Raycast(transform.position + new Vector3(0.3f, 0.3f, 0f),
            Vector3.forward, out _RFHit, 3))
        {
            _RFPos = _RFHit.point;
            _RFWeight = 1.0f;
            _RFRot = Quaternion.FromToRotation(Vector3.forward, _RFHit.normal);
        }

        if (Physics.Raycast(transform.position + new Vector3(-0.3f,0.3f, 0f),
            Vector3.forward, out _LFHit, 3))
        {
            _LFPos = _LFHit.point;
            _LFWeight = 1.0f;
            _LFRot = Quaternion.FromToRotation(Vector3.forward, _LFHit.normal);
        }
    }
}

/*
 * Each frame, casts a downward ray of Ray_Length from a front and a rear probe on each foot. A
 * flag is set when a ray hits an object whose name contains "PlatForm" while the foot has landed
 * (_IsReached). When a ray hits nothing, its flag is cleared. A ray that hits something else
 * leaves the flag as it was. Once landed, the moving foot fails the level only when neither of its
 * two probes has support; partial support is accepted.
 */
using UnityEngine;

public class RaycastFoot : MonoBehaviour
{
    public PlayerController _PlayerControllerScript;

    public float Ray_Length;
    public GameObject _RF_F;
    public GameObject _RF_R;

    public GameObject LF_F;
    public GameObject _LF_R;

    /// <summary>
    /// Support flags, one per probe: right front, right rear, left front, left rear.
    /// </summary>
    public bool _RF_F_R;
    public bool _RF_R_R;

    public bool _LF_F_R;
    public bool _LF_R_R;


    bool OnlyOnce;



    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        RaycastHit rightFrontHit;
        // Ray origin is the probe's world position, cast straight down.
        if (Physics.Raycast(_RF_F.transform.position, Vector3.down, out rightFrontHit, Ray_Length))
        {
            if (rightFrontHit.collider.name.Contains("PlatForm"))
            {
                Debug.DrawRay(_RF_F.transform.position, Vector3.down * Ray_Length, Color.red);
                
                if (_PlayerControllerScript._IsReached)
                {
                    
                    _RF_F_R = true;
                }
            }
        }
        else
        {
            // Only a miss clears the flag, so a stale true can remain while the ray hits a
            // non-platform object.
            _RF_F_R = false;
        }

        RaycastHit rightRearHit;
        if (Physics.Raycast(_RF_R.transform.position, Vector3.down, out rightRearHit, Ray_Length))
        {
            if (rightRearHit.collider.name.Contains("PlatForm"))
            {
                Debug.DrawRay(_RF_R.transform.position, Vector3.down * Ray_Length, Color.red);

                if (_PlayerControllerScript._IsReached)
                {
                    _RF_R_R = true;
                }
            }
        }
        else
        {
            _RF_R_R = false;
        }

        RaycastHit leftFrontHit;
        if (Physics.Raycast(LF_F.transform.position, Vector3.down, out leftFrontHit, Ray_Length))
        {
            if (leftFrontHit.collider.name.Contains("PlatForm"))
            {
                Debug.DrawRay(LF_F.transform.position, Vector3.down * Ray_Length, Color.red);

                if (_PlayerControllerScript._IsReached)
                {
                    _LF_F_R = true;
                }
            }
        }
        else
        {
            _LF_F_R = false;
        }
        RaycastHit leftRearHit;
        if (Physics.Raycast(_LF_R.transform.position, Vector3.down, out leftRearHit, Ray_Length))
        {
            if (leftRearHit.collider.name.Contains("PlatForm"))
            {
                Debug.DrawRay(_LF_R.transform.position, Vector3.down * Ray_Length, Color.red);

                if (_PlayerControllerScript._IsReached)
                {
                    _LF_R_R = true;
                }
            }
        }
        else
        {
            _LF_R_R = false;
        }

        // Only the foot that just moved is judged; the other foot's flags are ignored.
        if (_PlayerControllerScript._IsReached)
        {
            if (_PlayerControllerScript.IsRight)
            {
                if (_RF_F_R && _RF_R_R)
                {

                }
                else if (_RF_F_R && !_RF_R_R || !_RF_F_R && _RF_R_R)
                {

                }
                else if (!_RF_F_R && !_RF_R_R)
                {
                    // No support under the moving foot ends the run.
                    Fail();
                }
            }
                if (!_PlayerControllerScript.IsRight)
                {
                    if (_LF_F_R && _LF_R_R)
                    {

                    }
                    else if (_LF_F_R && !_LF_R_R || !_LF_F_R && _LF_R_R)
                    {

                    }
                    else if (!_LF_F_R && !_LF_R_R)
                    {
                        Fail();
                    }
                }
            
        }

    }
    /// <summary>
    /// Starts the failure at most once per instance, and not at all if the level has already failed
    /// by another path, such as the stretch check.
    /// </summary>
    public void Fail()
    {
        if (!OnlyOnce && !StaticVariables.IslevelFailed)
        {
            OnlyOnce = true;
            Debug.Log("fail method");
            StartCoroutine(_PlayerControllerScript.LevelFailedCoroutine(false));
        }
    }

}

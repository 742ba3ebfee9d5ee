/*
 * Runs a two-foot stepping game. Each tap switches which foot moves. While the tap is held,
 * FixedUpdate slides that foot toward negative local x and lifts it. After release it eases the
 * foot back down. Awake copies the saved level and score from PlayerPrefs into StaticVariables
 * before Start uses them to fill the level texts. Update fails the run when the feet spread too
 * far apart. LevelFailedCoroutine and LevelCompleteCoroutine are also started by other scripts.
 * Both play effects, log analytics and end in RestartButton, which requests an ad and reloads
 * scene 1.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Collections;
using LPWAsset;
using Firebase.Analytics;
using GameAnalyticsSDK;

public class PlayerController : MonoBehaviour
{
    /// <summary>
    /// True between OnTapDown and OnTapUp; while set, FixedUpdate moves the active foot along x as
    /// well as y.
    /// </summary>
    bool _OnTapDown;
    public int _TestLevelID = 1;
    public float _Speed;
    public Transform _RightFoot;
    public Transform _LeftFoot;
    public Transform _RightFootIndicator;
    public Transform _LeftFootIndicator;
    public Transform _Head;
    Vector3 _StartPosition;
    Vector3 _EndPosition;
    /// <summary>
    /// Selects the active foot. It starts false and OnTapDown flips it before use, so the first tap
    /// moves the right foot, which is the foot whose indicator Start turns on.
    /// </summary>
    public bool IsRight;
    float Timer;
    /// <summary>
    /// Target local y for the foot's Lerp: 1.5 while the tap is held, 0.08 after release.
    /// </summary>
    public float Y_Movememt;
    public Transform _BackGroundParent;
    public GameObject _BackGroundPrefab;
    int BackGroundCounter;
    /// <summary>
    /// Set on release so FixedUpdate keeps easing the foot down; RaycastFoot only records ground
    /// support and checks for failure while this is true.
    /// </summary>
    public bool _IsReached;
    [Header("UI")]
    public GameObject _TapButton;
    public Transform _Canvas;
    /// <summary>
    /// Gap between the feet along world x, recomputed every frame in Update.
    /// </summary>
    float _Dis;
    /// <summary>
    /// Latches the stretch failure so the coroutine is started only once instead of every frame
    /// past the limit.
    /// </summary>
    bool _OneTime;
    public Vector3 _Pos;
    public bool IsFrontHit;
    public bool IsBackHit;
    public bool IsGameStart;
    public Slider _DistanceSlider;
    public Text _CurrentLevelText;
    public Text _NextLevelText;
    public SpriteRenderer _LeftFootSpriteRenderer;
    public SpriteRenderer _RightFootSpriteRenderer;
    public Color _LifeColor;
    public Color _DeadColor;
    public float _StepValue = 2f;
    public GameObject _LevelText;
    public GameObject _LevelTextBG;
    [Header("Particles")]
    public GameObject _GameOverPrefab;
    public GameObject _LevelCompletePrefab;
    public GameObject[] _PerfectPrefabs;
    public GameObject _AnimatedScorePrefab;
    public GameObject _TileTabParticles;
    public bool _OnlyOnce;
    public Transform _Camera;
    [HideInInspector]
    public GameObject _PlatFormTrack;
    public bool _IsPlatFormDetect = true;
    /// <summary>
    /// Material indices not yet drawn in the current cycle; CalCulateRandomNo removes from it and
    /// refills it.
    /// </summary>
    public List<int> _Unique;
    public List<int> _UniqueParticle;
    public Material[] _PerFectColorsMaterials;
    public int ConsecutiveCounter;
    public int _SibblingIndex;
    public int _MaterialIndex;
    public int _LeftTilePlatFormCounter;
    public int _RightTilePlatFormCounter;
    public List<GameObject> _EffetsRecord = new List<GameObject>();
    public List<GameObject> _PlatFormRecord = new List<GameObject>();
    [HideInInspector]
    public List<GameObject> _EffetsDummyRecord = new List<GameObject>();
    [HideInInspector]
    public List<GameObject> _PlatFormDummyRecord = new List<GameObject>();
    [HideInInspector]
    public List<GameObject> _ActiveParticles = new List<GameObject>();
    public int _PerfectCounter = 1;
    public float _Score;
    public int _PerfectParticlesCounter;
    [HideInInspector]
    public bool _IsRightFoot;
    [HideInInspector]
    public bool _IsLeftFoot;

   [Header("StartAnimation")]
    public float _StartAnimationStartWait;

    [Header("Sounds")]
    [HideInInspector]
    public AudioSource _AudioSource;
    [HideInInspector]
    public AudioSource _AudioSourceCamera;
    public AudioClip[] _DeathAudios;
    public AudioClip[] _FootSteps;
    public AudioClip _LevelStartSound;
    public BackGroundColorHandler[] _BackGroundColor;
    public LowPolyWaterScript _LowPolyWaterScript;


    void Awake()
     {
        

        FirebaseAnalytics.LogEvent("Level Started");

        GameAnalytics.NewProgressionEvent(GAProgressionStatus.Start, "game");

        // Seeds the level with _TestLevelID only on first run; a saved level is never overwritten
        // here.
        if (!PlayerPrefs.HasKey(StaticVariables.LevelPref))
        {
            PlayerPrefs.SetInt(StaticVariables.LevelPref, _TestLevelID);
        }
        if (!PlayerPrefs.HasKey(StaticVariables.ScorePref))
        {
            PlayerPrefs.SetFloat(StaticVariables.ScorePref, 0);
        }

        StaticVariables.levelId = PlayerPrefs.GetInt(StaticVariables.LevelPref);
        StaticVariables.Score = PlayerPrefs.GetFloat(StaticVariables.ScorePref);
    }
    void Start()
    {
        StaticVariables.Reset();
        // Physics.gravity is global and outlives scene loads, so the -100 set by
        // LevelFailedCoroutine must be put back at the start of each run.
        Physics.gravity = new Vector3(0, -9.8f, 0);
        _StartPosition = _RightFoot.localPosition;
        _EndPosition = _StartPosition;
        _CurrentLevelText.text = StaticVariables.levelId.ToString();
        _NextLevelText.text = (StaticVariables.levelId + 1).ToString();
        // Both pools must be filled before any CalCulateRandomNo or CalCulateRandomNoParticle
        // call, which would otherwise index an empty list.
        SetUnique();
        SetUniqueParticle();
        _RightFootIndicator.gameObject.SetActive(true);
        _RightFootIndicator.GetComponent<ColorAnimation>().enabled = true;
        _AudioSource = transform.GetComponent<AudioSource>();
        _AudioSourceCamera = _Camera.GetComponent<AudioSource>();
        _LevelText.GetComponent<Text>().text = "Level " + StaticVariables.levelId.ToString();


        SetBackGroundColor();

        Advertisements.Instance.ShowBanner(BannerPosition.BOTTOM);


    }
    /// <summary>
    /// Applies the palette at ColorId, then advances ColorId and wraps it. ColorId is static and
    /// not cleared by Reset, so each scene load shows the next palette. For example, with 3 entries
    /// the palettes go 0, 1, 2, 0.
    /// </summary>
    public void SetBackGroundColor()
    {
        _Camera.GetComponent<Camera>().backgroundColor = _BackGroundColor[StaticVariables.ColorId]._CameraColor;
        _LowPolyWaterScript.material = _BackGroundColor[StaticVariables.ColorId]._WaterMaterial;
        RenderSettings.fogColor = _BackGroundColor[StaticVariables.ColorId]._FogColor;
        StaticVariables.ColorId++;
        if (StaticVariables.ColorId >= _BackGroundColor.Length)
        {
            StaticVariables.ColorId = 0;
        }
        _LowPolyWaterScript.gameObject.SetActive(true);
    }
    /// <summary>
    /// Inside FixedUpdate, Time.deltaTime returns the fixed step. With a 0.02 step and _Speed 5,
    /// each step the foot closes 10% of its y gap to Y_Movememt and moves 0.1 units toward negative
    /// x.
    /// </summary>
    void FixedUpdate()
    {
        if (_OnTapDown)
        {
            if (IsRight)
            {
                float _newY = Mathf.Lerp(_RightFoot.localPosition.y, Y_Movememt, Time.deltaTime * _Speed);
                // x keeps decreasing as long as the tap is held, so the stride length depends on
                // hold time.
                _RightFoot.localPosition = new Vector3(_RightFoot.localPosition.x - (Time.deltaTime * _Speed), _newY, _RightFoot.localPosition.z);
            }
            else
            {
                float _newY = Mathf.Lerp(_LeftFoot.localPosition.y, Y_Movememt, Time.deltaTime * _Speed);
                _LeftFoot.localPosition = new Vector3(_LeftFoot.localPosition.x - (Time.deltaTime * _Speed), _newY, _LeftFoot.localPosition.z);
            }
        }
        // After release only y is eased toward 0.08; x stays where the hold left it.
        if (_IsReached)
        {
            if (IsRight)
            {
                float _newY = Mathf.Lerp(_RightFoot.localPosition.y, Y_Movememt, Time.deltaTime * _Speed);
                _RightFoot.localPosition = new Vector3(_RightFoot.localPosition.x, _newY, _RightFoot.localPosition.z);
            }
            else
            {
                float _newY = Mathf.Lerp(_LeftFoot.localPosition.y, Y_Movememt, Time.deltaTime * _Speed);
                _LeftFoot.localPosition = new Vector3(_LeftFoot.localPosition.x, _newY, _LeftFoot.localPosition.z);
            }
        }
        if (StaticVariables.IslevelFailed)
        {
            // Pushes the first entry of colliders every physics step after failure, so that entry
            // must exist and carry a Rigidbody.
            colliders[0].GetComponent<Rigidbody>().AddForce(new Vector3(-1, 0, -1).normalized * 100f);
        }
    }
    private void Update()
    {
        _Dis = Mathf.Abs(_RightFoot.transform.position.x - _LeftFoot.transform.position.x);
        // 21 world units is the stretch limit; the failure starts with no extra delay.
        if (_Dis >= 21 && !_OneTime)
        {
            _OneTime = true;
            Debug.Log("Stretced");
            StartCoroutine(LevelFailedCoroutine(false));
        }
        // The slider follows the head's world x until it reaches maxValue or the level fails;
        // after that it is no longer updated.
        if (_DistanceSlider.value < _DistanceSlider.maxValue && !StaticVariables.IslevelFailed)
        {
            _DistanceSlider.value = _Head.position.x;

        }
    }

    /// <summary>
    /// Starts a stride by flipping the active foot, clearing the landing flags and raising the lift
    /// target.
    /// </summary>
    public void OnTapDown()
    {
        IsRight = !IsRight;
        _IsReached = false;
        IsFrontHit = false;
        IsBackHit = false;
        Y_Movememt = 1.5f;
        Debug.Log("OntapDown");
        _OnTapDown = true;
        if (IsRight)
        {
            _StartPosition = _RightFoot.localPosition;
        }
        else
        {
            _StartPosition = _LeftFoot.localPosition;
        }
        _Score = 0;
        IsGameStart = true;
    }
    /// <summary>
    /// Ends the stride. The indicator moves to the other foot, the one the next tap will move, and
    /// only that foot's ColorAnimation stays enabled.
    /// </summary>
    public void OnTapUp()
    {
        Debug.Log("Distaance =" + _Dis);
        Y_Movememt = 0.08f;
        _OnTapDown = false;
        _IsReached = true;

        if (IsRight)
        {
            _LeftFootIndicator.gameObject.SetActive(true);
            _RightFootIndicator.GetComponent<ColorAnimation>().enabled = false;
            _LeftFootIndicator.GetComponent<ColorAnimation>().enabled = true;
            _RightFootIndicator.gameObject.SetActive(false);
        }
        else
        {
            _RightFootIndicator.gameObject.SetActive(true);
            _RightFootIndicator.GetComponent<ColorAnimation>().enabled = true;
            _LeftFootIndicator.GetComponent<ColorAnimation>().enabled = false;
            _LeftFootIndicator.gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// Element 0 is the body FixedUpdate pushes after failure.
    /// </summary>
    public Collider[] colliders;
    /// <summary>
    /// Sets IsLevelCompleted, logs completion and hides the tap button. After 1 s it spawns the
    /// completion effect under the camera and enables the Animator on the trigger collider's
    /// parent. After 2 more seconds it saves the next level and restarts.
    /// </summary>
    public IEnumerator LevelCompleteCoroutine(Collider _other)
    {
        StaticVariables.IsLevelCompleted = true;
        FirebaseAnalytics.LogEvent("Level Status", "Level Completed", (int)StaticVariables.Score);

        GameAnalytics.NewProgressionEvent(GAProgressionStatus.Complete, "game", (int)StaticVariables.Score);

        iOSHapticFeedback.Instance.Trigger(iOSHapticFeedback.iOSFeedbackType.Success);

        Debug.Log("Succes impact");

        string eventName = "levelComp" + StaticVariables.levelId.ToString();
        GameAnalytics.NewDesignEvent(eventName, 1);


        _TapButton.SetActive(false);
        yield return new WaitForSeconds(1);
        Instantiate(_LevelCompletePrefab, _Camera);
        _other.transform.parent.GetComponent<Animator>().enabled = true;
        yield return new WaitForSeconds(2);

        // Levels advance up to 50, then go back to the start. Level 49 saves 50; level 50 saves
        // _TestLevelID.
        if (StaticVariables.levelId < 50)
        {
            PlayerPrefs.SetInt(StaticVariables.LevelPref, StaticVariables.levelId + 1);
        }
        else
        {
            PlayerPrefs.SetInt(StaticVariables.LevelPref, _TestLevelID);
        }
        RestartButton();

    }
    /// <summary>
    /// _Wait adds a 1 s pause before the body falls. The pause comes after the failure flag, sound
    /// and particle cleanup, and before the ragdoll switch.
    /// </summary>
    public IEnumerator LevelFailedCoroutine(bool _Wait)
    {
        GameAnalytics.NewProgressionEvent(GAProgressionStatus.Fail, "Level Failed", (int)StaticVariables.Score);
        FirebaseAnalytics.LogEvent("Level Status", "Level Failed", (int)StaticVariables.Score);

        iOSHapticFeedback.Instance.Trigger(iOSHapticFeedback.iOSFeedbackType.Failure);

        Debug.Log("imapct failure");
        PlayDeathSound();
        foreach (GameObject _Particle in _ActiveParticles)
        {
            Destroy(_Particle);
        }
        _ActiveParticles.Clear();
        // Setting this stops slider updates and starts the push in FixedUpdate. It also makes
        // RaycastFoot.Fail ignore later calls.
        StaticVariables.IslevelFailed = true;
        _TapButton.SetActive(false);
        if (_Wait)
        {
            yield return new WaitForSeconds(1);
        }


        // Turns the figure into a ragdoll: unlocks the hinges, enables the colliders, gives all
        // bodies gravity and makes the feet non-kinematic.
        Component[] hingeJoints = GetComponentsInChildren(typeof(HingeJoint));
        foreach (HingeJoint hinge in hingeJoints)
        {
            hinge.useLimits = false;
        }
        Component[] _BoxColliders = GetComponentsInChildren(typeof(BoxCollider));
        foreach (BoxCollider _BoxCollider in _BoxColliders)
        {
            _BoxCollider.enabled = true;
        }
        Component[] _RigidBodies = GetComponentsInChildren(typeof(Rigidbody));
        foreach (Rigidbody _RigidBody in _RigidBodies)
        {
            _RigidBody.useGravity = true;
        }
        _RightFoot.GetComponent<Rigidbody>().isKinematic = false;
        _LeftFoot.GetComponent<Rigidbody>().isKinematic = false;
        // Camera follow is turned off so the camera stays put while the body falls.
        _Camera.GetComponent<CameraFollow>().enabled = false;
        _Head.GetComponent<Rigidbody>().mass = 5;
        // Strong global gravity makes the fall fast; Start restores -9.8 on the next load.
        Physics.gravity = new Vector3(0, -100f, 0);
        yield return new WaitForSeconds(0.5f);
        Instantiate(_GameOverPrefab, _Camera);
        _LeftFootSpriteRenderer.gameObject.SetActive(false);
        _RightFootSpriteRenderer.gameObject.SetActive(false);
        yield return new WaitForSeconds(1.5f);
        RestartButton();
    }

    /// <summary>
    /// Keeps the backdrop scrolling. Once 3 tiles have been added, the oldest child is destroyed. A
    /// new tile is placed 100 units past the last child's x, with y, z and rotation copied from
    /// child 0. Destroy only takes effect at the end of the frame, so child 0 here is still the
    /// tile being removed. The parent needs at least one child.
    /// </summary>
    public void InstantiateBackGround()
    {
        if (BackGroundCounter >= 3)
        {
            Destroy(_BackGroundParent.GetChild(0).gameObject);
        }
        Vector3 _newPosition = new Vector3(_BackGroundParent.GetChild(_BackGroundParent.GetChildCount() - 1).transform.position.x + 100, _BackGroundParent.GetChild(0).transform.position.y, _BackGroundParent.GetChild(0).transform.position.z);
        Instantiate(_BackGroundPrefab, _newPosition, _BackGroundParent.GetChild(0).transform.rotation, _BackGroundParent);
        BackGroundCounter++;
    }

    public void RestartButton()
    {
        // Every fifth level shows a rewarded video, for example levels 5 and 10; every other level
        // shows an interstitial.
        if (StaticVariables.levelId % 5 == 0)
        {

            Advertisements.Instance.ShowRewardedVideo(CompleteMethod);
        }
        else
        {
            Advertisements.Instance.ShowInterstitial();
        }


        // The scene load is called right after the ad request, not from the ad callback.
        SceneManager.LoadScene(1);

    }


    private void CompleteMethod(bool completed)
    {
        if (Advertisements.Instance.debug)
        {

        }
    }
    public Material[] _ParticlesOld;
    public Material[] _ParticlesNew;
    public void SetUnique()
    {
        _Unique = new List<int>();

        for (int i = 0; i < _PerFectColorsMaterials.Length; i++)
        {

            _Unique.Add(i);

        }
    }
    /// <summary>
    /// Draws material indices without repeats. Each index comes out once per cycle, and the pool
    /// refills as soon as the last one is drawn. With 3 materials a cycle might give 2, 0, 1. An
    /// empty material array leaves the pool empty, and the lookup then throws.
    /// </summary>
    public int CalCulateRandomNo()
    {

        int _RandomInt = _Unique[Random.Range(0, _Unique.Count)];
        _Unique.Remove(_RandomInt);
        if (_Unique.Count == 0)
        {
            SetUnique();
        }
        return _RandomInt;
    }
    public void SetUniqueParticle()
    {
        _UniqueParticle = new List<int>();

        for (int i = 0; i < _PerfectPrefabs.Length; i++)
        {

            _UniqueParticle.Add(i);

        }
    }
    /// <summary>
    /// Same draw-without-repeat scheme, over the perfect-particle prefabs.
    /// </summary>
    public int CalCulateRandomNoParticle()
    {

        int _RandomInt = _UniqueParticle[Random.Range(0, _UniqueParticle.Count)];
        _UniqueParticle.Remove(_RandomInt);
        if (_UniqueParticle.Count == 0)
        {
            SetUniqueParticle();
        }
        return _RandomInt;
    }
    /// <summary>
    /// Writes the same text to the prefab and its first child. Moving it to first sibling draws it
    /// behind the canvas's other UI elements.
    /// </summary>
    public void InstantiateText(string _Score)
    {
        GameObject _DiffTextTemp = Instantiate(_AnimatedScorePrefab, _Canvas);
        _DiffTextTemp.transform.SetAsFirstSibling();
        _DiffTextTemp.GetComponent<Text>().text = _Score;
        _DiffTextTemp.transform.GetChild(0).transform.GetComponent<Text>().text = _Score;
    }
    public void PlayDeathSound()
    {
        // The int overload of Random.Range excludes its upper bound, so every index is a valid
        // clip.
        int _RandomIndex = Random.Range(0, _DeathAudios.Length);
        _AudioSource.PlayOneShot(_DeathAudios[_RandomIndex]);
    }
    public void PlayFootStepsSound()
    {
        int _RandomIndex = Random.Range(0, _FootSteps.Length);
        _AudioSource.PlayOneShot(_FootSteps[_RandomIndex]);
    }
}

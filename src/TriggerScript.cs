/*
 * Routes trigger contacts by the other object's exact name. Background markers extend the
 * backdrop, and platform markers are destroyed and request a new platform. The level-end marker
 * starts the completion coroutine on PlayerController, so that coroutine belongs to the controller
 * rather than this object.
 */
using UnityEngine;

public class TriggerScript : MonoBehaviour
{
    public PlayerController _PlayerControllerScript;
    public InstantiatePlatForm _InstantiatePlatFormScript;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void OnTriggerEnter(Collider _Other)
    {
        if (_Other.gameObject.name == "GenerateBackGround")
        {
            _PlayerControllerScript.InstantiateBackGround();
        }
        if (_Other.gameObject.name == "PlatFormCollider")
        {
            // The marker is removed first so this marker doesn't request another platform.
            Destroy(_Other.gameObject);
            _InstantiatePlatFormScript.InstantiatePlatFormMehtod();
        }
        if(_Other.gameObject.name== "LevelCompleteCollider")
        {
            // Nothing here stops a repeat entry from starting a second completion run.
            _PlayerControllerScript.StartCoroutine(_PlayerControllerScript.LevelCompleteCoroutine(_Other));
        }
    }
}

/*
 * Create makes a "FOLLOW PLAYER" object that survives scene loads, places it on the audio
 * listener, and parents the given transform under it. Update then copies the listener's position
 * and rotation each frame, so the child keeps its starting offset to the listener. Once the child
 * is gone, the follower destroys itself.
 */
using UnityEngine;
using Norvonor.LPEngine;

public class FollowPlayerWithOffsetObject : MonoBehaviour
{
    [SerializeField]
    private Transform _target;

    private Vector3 _initialOffset;

    public static FollowPlayerWithOffsetObject Create(Transform followingObject)
    {
        GameObject followInstance = new GameObject("FOLLOW PLAYER");
        FollowPlayerWithOffsetObject followComponent = followInstance.AddComponent<FollowPlayerWithOffsetObject>();
        followComponent.Init(followingObject);
        // Children of a DontDestroyOnLoad object persist with it, so the parented transform
        // survives scene loads too.
        DontDestroyOnLoad(followInstance);

        return followComponent;
    }

    private void Init(Transform followingObject)
    {
        // Without a listener, Init parents nothing and leaves _target null, so the first Update
        // destroys the follower.
        if (GameManager.AUDIO_LISTENER != null && GameManager.AUDIO_LISTENER.Listener)
        {
            //get player info
            Transform playerTransform = GameManager.AUDIO_LISTENER.Listener.transform;

            //set up origin
            Transform thisTransform = transform;
            thisTransform.position = playerTransform.position;
            thisTransform.rotation = playerTransform.rotation;

            //set up target, child target to this
            _target = followingObject;
            // SetParent keeps the child's world pose here, so its current offset from the listener
            // becomes its fixed local offset.
            _target.SetParent(thisTransform);
        }
    }

    private void Update()
    {
        if (_target == null)
        {
            // Unity's null check is true once the child is destroyed, which ends the follower too.
            Destroy(gameObject);
            return;
        }

        //check if player active object is null, if so, do nothing
        if (GameManager.AUDIO_LISTENER != null && GameManager.AUDIO_LISTENER.Listener)
        {
            Transform playerTransform = GameManager.AUDIO_LISTENER.Listener.transform;
            transform.position = playerTransform.position;
            transform.rotation = playerTransform.rotation;
        }
    }
}

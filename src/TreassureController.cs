using UnityEngine;

public class TreassureController : MonoBehaviour
{
    /// <summary>
    /// The object destroys itself once this many seconds run out.
    /// </summary>
    public float timeToLive = 5;

    private Animator animator;

    /// <summary>
    /// Not called from this class.
    /// </summary>
    private void RemoveAnimator()
    {
        animator.enabled = false;
    }

    // Start is called before the first frame update
    void Start()
    {
        animator = this.gameObject.GetComponent<Animator>();
    }

    // Update is called once per frame
    void Update()
    {
        if (timeToLive > 0)
        {
            timeToLive -= Time.deltaTime;
        }
        else
        {
            GameObject.Destroy(this.gameObject);
        }
    }
}

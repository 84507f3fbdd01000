/*
 * Drives an enemy's NavMesh agent in two modes: wandering to random points near its start every
 * few seconds, and chasing the last place it saw the player. Sight is tested in OnTriggerStay
 * against a player inside the sphere trigger, using a view angle, a raycast whose reach shrinks
 * when the torch is off and again when sneaking, and the player's hidden flag. A clear sighting
 * sets chase mode and updates the target, and within 2 units sets the death flag on
 * GameOverScript. Animation follows the speed measured each frame.
 */
using UnityEngine;

public class NewWander : MonoBehaviour {

    /// <summary>
    /// Full cone width in degrees; the test uses half of it, so 180 accepts directions up to 90
    /// degrees either side of forward.
    /// </summary>
    public float fieldOfViewAngle = 180;

    bool wandering = true;
    float wanderSpeed = 5;
    float chaseSpeed = 10;

    /// <summary>
    /// Each axis offset of a wander point is drawn from -100 to 100 around the start position.
    /// </summary>
    float wanderRange = 100;

    /// <summary>
    /// Timers add Time.deltaTime, so wandering and chasing stop counting while the time scale is
    /// zero.
    /// </summary>
    float patrolWaitTime = 6;
    /// <summary>
    /// Seconds of accumulated chase time before the agent drops back to wandering.
    /// </summary>
    float chaseWaitTime = 3;

    private Vector3 startPosition;
    NavMeshAgent agent;
    private bool chasing;
    private bool attacking;
    GameObject target;
    float patrolTimer;
    float chaseTimer;

    public bool playerInSight;
    Transform player;
    Animator playerAnim;
    /// <summary>
    /// The agent keeps heading here after sight is lost until the chase timer runs out.
    /// </summary>
    private Vector3 lastPlayerSighting;
    SphereCollider col;

    public Transform UICanvas;
    public GameOverScript gameOverScript;
    public Pause pauseScript;

    private Vector3 lastFramePosition;
    Animator animator;

    // Use this for initialization
    void Awake () {
        agent = GetComponent<NavMeshAgent>();
        agent.speed = wanderSpeed;
        startPosition = transform.position;

        player = GameObject.FindGameObjectWithTag("Player").transform;
        playerAnim = player.GetComponent<Animator>();
        col = GetComponent<SphereCollider>();
        UICanvas = GameObject.FindGameObjectWithTag("UICanvas").transform;
        gameOverScript = UICanvas.GetComponent<GameOverScript>();
        animator = GetComponent<Animator>();
    }
	
	// Update is called once per frame
	void Update () {
        Debug.Log("CHASING : " + chasing);
        UpdateAnimations();
        if (chasing)
            Chase();
        else
            Wander();
	}

    void UpdateAnimations()
    {
        Vector3 currentPosition = transform.position;
        float distanceMoved = Vector3.Distance(lastFramePosition, currentPosition);
        lastFramePosition = currentPosition;
        // Speed is displacement over frame time: 0.2 units in 0.02 s gives 10, above wanderSpeed
        // 5, so the run clip plays; 0.05 units gives 2.5, the walk clip.
        float currentSpeed = Mathf.Abs(distanceMoved) / Time.deltaTime;

        // While attacking is true, no animation state is changed here.
        if (!attacking)
        {
            if (currentSpeed > 0.1 && currentSpeed <= wanderSpeed)
            {
                // Playing only when not already in that state keeps the clip from restarting every
                // frame.
                if (!animator.GetCurrentAnimatorStateInfo(0).IsName("Basic_Walk_01"))
                    animator.Play("Basic_Walk_01");
            }
            else if (currentSpeed > wanderSpeed)
            {
                if (!animator.GetCurrentAnimatorStateInfo(0).IsName("Basic_Run_03"))
                    animator.Play("Basic_Run_03");
            }
            else if (!animator.GetCurrentAnimatorStateInfo(0).IsName("Idle_Neutral_1"))
            {
                animator.Play("Idle_Neutral_1");
            }
        }
    }

    void Wander()
    {
        patrolTimer += Time.deltaTime;

        if(patrolTimer >= patrolWaitTime)
        {
            // The offset is only in x and z, so the candidate keeps the start height.
            Vector3 targetPoint = startPosition + new Vector3(Random.Range(-wanderRange, wanderRange), 0, Random.Range(-wanderRange, wanderRange));

            NavMeshHit hit;

            // SamplePosition searches within 10 units on area mask 1; candidates are redrawn until
            // one lands near the NavMesh, and hit then holds the snapped point.
            while(!NavMesh.SamplePosition(targetPoint, out hit, 10, 1))
            {
                targetPoint = startPosition + new Vector3(Random.Range(-wanderRange, wanderRange), 0, Random.Range(-wanderRange,wanderRange));
            }

            NewDestination(hit.position);
            patrolTimer = 0;
        }
    }

    public void NewDestination(Vector3 targetPoint)
    {
        agent.SetDestination(targetPoint);
    }

    void Chase()
    {
        // Reassigned each frame, so a newer sighting redirects the agent at once.
        agent.destination = lastPlayerSighting;
        agent.speed = chaseSpeed;
        chaseTimer += Time.deltaTime;

        Debug.Log(chaseTimer);

        // chaseTimer resets only here, not on sighting, so the chase ends 3 seconds after it
        // starts; a player still in sight sets chasing again on the next trigger check.
        if(chaseTimer >= chaseWaitTime)
        {
            chaseTimer = 0;
            chasing = false;
            agent.speed = wanderSpeed;
        }       
    }

	void OnTriggerStay (Collider other) {
        if (other.gameObject.tag == "Player")
        {
            Debug.Log("PLAYER DETECTED");
            // Cleared first so it stays false unless this call confirms a sighting.
            playerInSight = false;
            // Range starts at the trigger radius: with radius 20 it is 20 with the torch out, 10
            // with it off, and 5 with it off while sneaking.
            float distance = col.radius;

            if (!player.GetComponent<SprintAndCrouchComponent>().torchOut)
            {
                distance /= 2;
                if (player.GetComponent<SprintAndCrouchComponent>().sneaking)
                {
                    distance /= 2;
                }
            }
            Vector3 direction = other.transform.position - transform.position;
            float angle = Vector3.Angle(direction, transform.forward);

            RaycastHit hit;

            if (angle < fieldOfViewAngle * 0.5f)
            {              

                // Only the first collider along the ray counts, so anything between enemy and
                // player blocks the sighting.
                if (Physics.Raycast(transform.position, direction.normalized, out hit, distance))
                {
                    Debug.Log("Raycast");
                    if (hit.transform.tag == "Player")
                    {
                        Debug.Log("Raycast HIT PLAYER");
                        bool isHidden = player.GetComponent<SprintAndCrouchComponent>().isHidden;
                        if (isHidden)
                        {
                            playerInSight = false;
                        }
                        else
                        {
                            chasing = true;
                            playerInSight = true;
                            lastPlayerSighting = player.transform.position;
                            Debug.Log("DISTANCE: " + hit.distance);
                            // The death check keeps Attack from running again on later steps and
                            // replaying the kill sound.
                            if (hit.distance < 2 && gameOverScript.death != true)
                            {
                                Debug.Log("DISTANCE: " + hit.distance);
                                Attack();
                            }                                                      
                            
                        }
                    }
                }
            }
        }
        }

    /// <summary>
    /// GameOverScript turns the death flag into the death screen on its next Update.
    /// </summary>
    private void Attack() 
    {
        gameOverScript.death = true;
        audio.PlayOneShot(killSound);
        attacking = false;
    }

    public AudioClip killSound;


    void OnTriggerExit (Collider other) {
        // Only sight is cleared here; any chase keeps running until its timer expires.
        if (other.transform == player)
        {
            playerInSight = false;
        }
    }
}

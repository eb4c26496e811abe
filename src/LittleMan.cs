/*
 * Drives a wandering crowd figure that can be recruited into a leader's following. While iswalk is
 * true, Update sends the NavMeshAgent to a random walk point every 15 seconds. OnTriggerEnter
 * switches it to following when it touches a Player/enemy2 leader or a figure that is already
 * following: it copies the leader's layer, loads a material named after that layer number, and
 * sends ScoresControl to the leader. A follower can later defect to a leader with a higher
 * Scores.score. While following, Update steers toward target2, which is the leader or a
 * lower-NoNum follower ahead, by switching the agent on in short pulses.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LittleMan : MonoBehaviour
{
    [Header("材质球赋予")]
    public Transform littleMan;
    public Rigidbody littleMan_rigi;
    public MeshRenderer meshRenderer;
    Material manNewMaterial;

    [Header("路径寻找")]
    public Transform[] littleMan_WalkPoss;
    public UnityEngine.AI.NavMeshAgent littleMan_meshAgent;
    /// <summary>
    /// Leader whose layer, score and material this figure takes on. target2 below is what it
    /// actually steers toward, which is either the leader or another follower in the chain.
    /// </summary>
    public Transform target;
    public Transform target2;

    public GameObject littleManBorn;
    /// <summary>
    /// Starts above the 15-second threshold, so the first wandering Update picks a destination at
    /// once.
    /// </summary>
    float walkTime = 16f;

    [Header("小人控制")]
    public Animator animator_littlMan;
    public SkinnedMeshRenderer littlMan_BodyMesh;

    [Header("+1特效分数")]
    public GameObject blueEffect;
    public GameObject addOne;
    public Text addOneText;

    /// <summary>
    /// 小人游走状态
    /// </summary>
    public bool iswalk = true;


    /// <summary>
    /// 前面是否有人
    /// </summary>
    [Header("小人抱团控制")]
    public bool frontHaveMan = true;

    public float frontHaveManTime;

    /// <summary>
    /// 跟随的小人编号
    /// </summary>
    public int NoNum;

    /// <summary>
    /// Timer for the agent pulse in Update; it resets after each 0.2-second cycle.
    /// </summary>
    float followTime;
    /// <summary>
    /// Switched between 0 and 8 in Update depending on which side of the leader the figure is on.
    /// </summary>
    float runSpeed = 8f;

    void Start()
    {
        // The addOne object must have a child path bg/score holding a Text. AddOne recolors this
        // Text before each Instantiate, so each spawned label starts with that color.
        addOneText = addOne.transform.Find("bg").Find("score").GetComponent<Text>();
    }

    private void FixedUpdate()
    {
       
    }

    private void Update()
    {
        if (!iswalk)
        {
            
            // Within 20 units of target2 the figure moves itself. Farther away it is snapped 1
            // unit behind target2 while the leader's y is above -100. Otherwise it is deactivated.
            if (Vector3.Distance(transform.position, target2.position) < 20)
            {
                transform.Translate(Vector3.forward * runSpeed * Time.deltaTime, Space.Self);
                transform.rotation = Quaternion.Lerp(transform.rotation, target.rotation, 4 * Time.deltaTime);

                followTime += Time.deltaTime;
                // The agent is enabled only during the 0.05–0.2 second part of each cycle to
                // refresh its path toward target2. It is then disabled so the Translate/Lerp
                // movement above takes over again.
                if (followTime > 0.05f && followTime < 0.2f)
                {
                    littleMan_meshAgent.enabled = true;
                    littleMan_meshAgent.SetDestination(target2.position);
                }
                else if (followTime > 0.2f)
                {
                    littleMan_meshAgent.enabled = false;
                    followTime = 0;
                }

                // A target2 whose layer no longer matches has been recruited elsewhere, so the
                // figure falls back to following the leader directly.
                if (target2.gameObject.layer != gameObject.layer)
                {
                    target2 = target;
                }

                // The angle is measured between the leader's forward and the vector from leader to
                // figure. A figure straight ahead gives 0°, which is under 100, so it stops. One
                // straight behind gives 180°, so it runs at 8.
                Vector3 cardire = transform.position - target.transform.position;
                float angle = Vector3.Angle(target.forward, cardire);
                if (angle < 100)
                {
                    runSpeed = 0;
                }
                else
                {
                    runSpeed = 8;
                }

            }
            else if (target.position.y > -100)
            {
                transform.position = target2.position - target2.forward * 1;
            }
            else
            {
                gameObject.SetActive(false);
            }
        }
        else
        {
            // Wandering: every 15 seconds a new random walk point becomes the agent's destination.
            walkTime += Time.deltaTime;

            if (walkTime > 15)
            {
                int ins = Random.Range(0, littleMan_WalkPoss.Length);
                littleMan_meshAgent.destination = littleMan_WalkPoss[ins].position;
                walkTime = 0;
            }
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        // Branch order matters. First a wanderer touching a leader within 3 units, then a wanderer
        // touching a following figure, then a follower meeting a follower of another layer, then a
        // follower meeting a leader. The chaining block at the end runs after whichever branch
        // applied.
        if ((other.tag == "enemy2" || other.tag == "Player") && iswalk)
        {
            if (Vector3.Distance(transform.position, other.transform.position) < 3)
            {
                target = other.transform;
                gameObject.layer = target.gameObject.layer;
                string materialNames = gameObject.layer + string.Empty;
                Material newMaterial = Resources.Load<Material>(materialNames);
                meshRenderer.material = newMaterial;
                littlMan_BodyMesh.material = newMaterial;
                animator_littlMan.SetBool("isRun", true);
                littleMan_meshAgent.speed = 8;
                littleMan_meshAgent.angularSpeed = 1080;
                target2 = other.transform;
                iswalk = false;
                // The leader gets +1 through its ScoresControl before AddOne reads that leader's
                // score.
                other.SendMessage("ScoresControl", 1);

                AddOne();

                littleMan_meshAgent.stoppingDistance = 1;
            }
        }
        else if(other.tag == "littleMan" && iswalk)
        {

            // A wanderer joins only if the touched figure is already following. It takes that
            // figure's leader but steers toward the figure itself, which extends the chain.
            if (!other.GetComponent<LittleMan>().iswalk)
            {
                target = other.GetComponent<LittleMan>().target;
                gameObject.layer = target.gameObject.layer;
                string materialNames = gameObject.layer + string.Empty;
                Material newMaterial = Resources.Load<Material>(materialNames);
                meshRenderer.material = newMaterial;
                littlMan_BodyMesh.material = newMaterial;
                animator_littlMan.SetBool("isRun", true);
                littleMan_meshAgent.speed = 8;
                littleMan_meshAgent.angularSpeed = 1080;
                target2 = other.transform;
                iswalk = false;
                // Credit goes to the chain's leader, not to the figure that was touched.
                target.SendMessage("ScoresControl", 1);

                AddOne();

                littleMan_meshAgent.stoppingDistance = 1;
                // Unlike the direct-touch branch above, this path also registers the figure with
                // an enemy-tagged leader's EnemyAI list.
                EnemyListIns(target);
            }

        }
        else if (other.tag == "littleMan" && other.gameObject.layer != gameObject.layer && !iswalk && other.gameObject.layer > 11)
        {
            // The two leaders' scores are compared, and the figure switches only when the other
            // leader is strictly higher. On a tie it stays. The old leader loses a point only if
            // it is still active.
            int leaderScore = target.GetComponent<Scores>().score;
            int otherLeaderScore = other.GetComponent<LittleMan>().target.GetComponent<Scores>().score;
            if (otherLeaderScore > leaderScore)
            {
                if (target.gameObject.activeSelf)
                {
                    target.SendMessage("ScoresControl", -1);
                }
                target = other.GetComponent<LittleMan>().target;
                gameObject.layer = target.gameObject.layer;
                gameObject.layer = target.gameObject.layer;
                string materialNames = gameObject.layer + string.Empty;
                Material newMaterial = Resources.Load<Material>(materialNames);
                meshRenderer.material = newMaterial;
                littlMan_BodyMesh.material = newMaterial;
                animator_littlMan.SetBool("isRun", true);
                target.SendMessage("ScoresControl", 1);
                target2 = other.transform;
                AddOne();

                EnemyListIns(target);

                // Rechecks the material 2 seconds later in case the leader's layer has changed
                // again.
                StartCoroutine(ColorTest());
            }
        }
        else if (other.tag == "enemy2" || other.tag == "Player")
        {
            // A following figure touched within 3 units by a strictly higher-scoring leader moves
            // to that leader: -1 to the old leader, +1 to the new one.
            if (!iswalk && Vector3.Distance(transform.position, other.transform.position) < 3)
            {
                int leaderScore = target.GetComponent<Scores>().score;
                int otherLeaderScore = other.GetComponent<Scores>().score;
                if (otherLeaderScore > leaderScore)
                {
                    target.SendMessage("ScoresControl", -1);
                    target = other.transform;
                    gameObject.layer = target.gameObject.layer;
                    string materialNames = gameObject.layer + string.Empty;
                    Material newMaterial = Resources.Load<Material>(materialNames);
                    meshRenderer.material = newMaterial;
                    littlMan_BodyMesh.material = newMaterial;
                    target.SendMessage("ScoresControl", 1);
                    target2 = other.transform;

                    AddOne();

                    StartCoroutine(ColorTest());
                }
            }
        }


        // Chaining: if a same-layer follower with a smaller NoNum lies within 90° of this figure's
        // forward, steer toward it. For example, NoNum 3 here and 2 on a figure 30° ahead sets
        // target2 to that figure.
        if (!iswalk && other.tag == "littleMan")
        {
            if(other.gameObject.layer == gameObject.layer)
            {
                if (other.GetComponent<LittleMan>().NoNum < NoNum)
                {
                    Vector3 cardire = other.transform.position - transform.position;
                    float angle = Vector3.Angle(transform.forward, cardire);
                    if (angle < 90)
                    {
                        target2 = other.gameObject.transform;
                    }
                }
            }

        }
    }

    /// <summary>
    /// After a 2-second wait it re-reads the leader's layer and loads the matching material. The
    /// material is reassigned only when its _BackColor differs from the current one.
    /// </summary>
    IEnumerator ColorTest()
    {
        yield return new WaitForSeconds(2);

        gameObject.layer = target.gameObject.layer;

        string materialNames = gameObject.layer + string.Empty;
        Material newMaterial = Resources.Load<Material>(materialNames);

        Color currentColor = meshRenderer.material.GetColor("_BackColor");
        Color newColor = newMaterial.GetColor("_BackColor");
        if (currentColor != newColor)
        {
            meshRenderer.material = newMaterial;
            littlMan_BodyMesh.material = newMaterial;
        }
    }

    /// <summary>
    /// Attaches a figure to a leader from outside, without sending ScoresControl. The layer is set
    /// at once, but the material follows 0.3 seconds later through ColorGet. NoNum uses integer
    /// division, so insNum 25 gives 2.
    /// </summary>
    public void EnemyIns(Transform other,int insNum)
    {
        target = other;
        StartCoroutine(ColorGet(target));
        gameObject.layer = target.gameObject.layer;
        littleMan_meshAgent.speed = 8;
        littleMan_meshAgent.angularSpeed = 1080;
        target2 = other.transform;
        animator_littlMan.SetBool("isRun", true);

        NoNum = insNum / 10;
        iswalk = false;
    }

    /// <summary>
    /// Only recolors after a delay. Leader, layer and movement are left unchanged.
    /// </summary>
    public void EnemtIns2(Transform other)
    {
        StartCoroutine(ColorGet(other));
    }

    /// <summary>
    /// The layer is read after the 0.3-second wait, so a layer change during the wait decides the
    /// material.
    /// </summary>
    IEnumerator ColorGet(Transform other)
    {
        yield return new WaitForSeconds(0.3f);
        string materialNames = other.gameObject.layer + string.Empty;
        Material newMaterial = Resources.Load<Material>(materialNames);
        meshRenderer.material = newMaterial;
        littlMan_BodyMesh.material = newMaterial;

    }

    /// <summary>
    /// Only leaders tagged "enemy" are added to an EnemyAI list. Player and enemy2 leaders are
    /// skipped.
    /// </summary>
    void EnemyListIns(Transform target)
    {
        if (target.tag == "enemy")
        {
            target.GetComponent<EnemyAI>().insLittleMans.Add(transform);
        }
    }

    /// <summary>
    /// 跟着的玩家加1特效
    /// </summary>
    void AddOne()
    {
        // Every caller sends ScoresControl to the leader before calling this, so the score already
        // includes the new point. A score of 34 gives NoNum 3.
        int myScore = target.GetComponent<Scores>().score;
        NoNum = myScore / 10;

        // The color comes from the material on this object's own MeshRenderer, which was assigned
        // just before this call.
        addOneText.color = GetComponent<MeshRenderer>().material.GetColor("_BackColor");
        // A burst effect is placed 0.5 below the figure and removed after 3 seconds. The +1 label
        // appears 2.5 above and is removed after 0.5 seconds.
        GameObject Effects = Instantiate(blueEffect, (transform.position - new Vector3(0, 0.5f, 0)), Quaternion.identity);
        Destroy(Effects, 3);
        GameObject InsAddOne = Instantiate(addOne, transform.position + new Vector3(0, 2.5f, 0), Quaternion.identity);
        Destroy(InsAddOne, 0.5f);
    }
}

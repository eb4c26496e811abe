/*
 * Drives a computer opponent on a NavMesh that wanders between spawn points. Its score sets the
 * radius of a trigger sphere that decides whether it flees from or chases nearby bodies and little
 * men. Score also grows on a timer while the player is far away. As the player comes within 35 and
 * then 17 units, the enemy spawns or re-activates a pool of LittleMan followers, one per point,
 * and hides them once the player leaves. A follower whose layer no longer matches costs one point
 * and leaves the pool. With zero score, a touch within 3 units kills the enemy.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;

//机器人AI
public class EnemyAI : MonoBehaviour
{
    public NavMeshAgent enemyAgent;
    [Header("遇敌")]
    private float reflectTime = 1;//反射技能的判断
    //场上的小人的实例
    public List<Transform> insLittleMans = new List<Transform>();
    public LittleManBorn littleManBorn;
    public Transform[] bornPos;
    private int findDistance = 35;
    public GameControl gameControl;
    [Header("眼睛")]
    public SphereCollider sphereCollider;
    [Header("目标")]
    public Transform target;
    [Header("分数")]
    public int scores;
    public Scores scoress;
    /// <summary>
    /// Set while a rival is inside the trigger. It pauses steering toward target, so the
    /// destination chosen in OnTriggerStay holds.
    /// </summary>
    private bool enemyComing;//是否碰到小人
    public AudioClip beKillMusic;

    [Header("头顶信息")]
    public Transform overHeadInfor;
    public Text overHeadName;
    public Text overHeadScore;
    [Header("颜色")]
    public Color thisColor;
    public Image nameBg;

    /// <summary>
    /// playIsCome and playIsCome2 latch the 35- and 17-unit spawn steps, so each coroutine starts
    /// once per approach.
    /// </summary>
    public bool playIsCome;
    public GameObject littleMan;
    private bool playIsCome2;

    [Header("假AI运动")]
    private float addScoreTime;
    public Transform play;
    public Scores playScores;
    private float runTime;



    void Start()
    {

        TargetFind();

        enemyAgent.destination = target.position;

        // The tint read from the material's _BackColor is copied to the name text, its backdrop
        // and Scores.
        thisColor = GetComponent<MeshRenderer>().material.GetColor("_BackColor");
        overHeadName.color = thisColor;
        nameBg.color = thisColor;
        scoress.thisColor = thisColor;

    }

    void Update()
    {
        if (!enemyComing)
        {
            enemyAgent.SetDestination(target.position);
        }
        else
        {
            reflectTime += Time.deltaTime;
        }
        // A spawn point within 3 units counts as reached, and a little man whose layer has risen
        // above 11 stops being a target. Either case picks a new destination.
        if (target.tag == "bornpos")
        {
            if (Vector3.Distance(target.position, transform.position) < 3f)
            {
                TargetReFind();
            }
        }
        else if (target.tag == "littleMan")
        {
            if (target.gameObject.layer > 11)
            {
                TargetReFind();
            }
        }

        overHeadInfor.position = Vector3.Lerp(overHeadInfor.position, transform.position + new Vector3(0, 3.5f, 0), 10 * Time.deltaTime);

        NoRealAI();

    }

    void NoRealAI()
    {
        addScoreTime += Time.deltaTime;
        runTime += Time.deltaTime;
        float dis = Vector3.Distance(play.transform.position, transform.position);
        // While the player is farther than 36 units, the score rises by one every 3.5 seconds.
        if (dis > findDistance + 1 && addScoreTime > 3.5f)
        {
            ScoresControl(1);
            addScoreTime = 0;
        }


        // These are distance bands with hysteresis. Under 35 starts the first spawn, and under 17
        // (reached only once the first step is latched) tops up the pool. Above 18 re-arms the
        // second step, and above 36 clears both and hides the followers. Coroutines are started by
        // name so the spawners can stop HideLittleMan.
        if (dis < findDistance && !playIsCome)
        {
            playIsCome = true;
            StartCoroutine("InlittleMan");
        }
        else if (dis < findDistance / 2 && !playIsCome2)
        {
            playIsCome2 = true;
            StartCoroutine("InlittleMan2");
        }
        else if (dis > (findDistance / 2 + 1) && playIsCome2)
        {
            playIsCome2 = false;
        }
        else if (dis > findDistance + 1 && playIsCome)
        {
            playIsCome = false;
            playIsCome2 = false;
            StartCoroutine("HideLittleMan");
        }

    }

    IEnumerator InlittleMan()
    {
        StopCoroutine("HideLittleMan");
        yield return new WaitForSeconds(0.2f);
        Debug.Log(111);
        // Handles one pool slot per frame, up to the score. A slot on another layer costs a point
        // through ScoresControl, which also removes every such slot. So i-- retries the same
        // index, which now holds the next entry, while the lower score shortens the loop. Slots
        // past the pool end are new instances that are told their index.
        for (int i = 0; i < scores; i++)
        {
            if (i < insLittleMans.Count)
            {
                if (insLittleMans[i].gameObject.layer != gameObject.layer)
                {
                    ScoresControl(-1);
                    i--;
                }
                else
                {
                    insLittleMans[i].position = transform.position;
                    insLittleMans[i].gameObject.SetActive(true);
                    insLittleMans[i].GetComponent<LittleMan>().EnemtIns2(transform);
                }
            }
            else
            {
                GameObject ins = Instantiate(littleMan, transform.position, transform.rotation);
                ins.SetActive(true);
                insLittleMans.Add(ins.transform);
                ins.GetComponent<LittleMan>().EnemyIns(transform, i);
            }

            yield return null;
        }
    }

    IEnumerator InlittleMan2()
    {
        StopCoroutine("HideLittleMan");
        yield return new WaitForSeconds(0.5f);
        Debug.Log(222);
        for (int i = 0; i < scores; i++)
        {
            if (i < insLittleMans.Count)
            {
                if (insLittleMans[i].gameObject.layer != gameObject.layer)
                {
                    ScoresControl(-1);
                    i--;
                }
                else
                {
                    // Unlike InlittleMan, followers that are already active stay where they are;
                    // only inactive ones are moved and re-activated.
                    if (!insLittleMans[i].gameObject.activeSelf)
                    {
                        insLittleMans[i].position = transform.position;
                        insLittleMans[i].gameObject.SetActive(true);
                        insLittleMans[i].GetComponent<LittleMan>().EnemtIns2(transform);
                    }

                }
            }
            else
            {
                GameObject ins = Instantiate(littleMan, transform.position, transform.rotation);
                ins.SetActive(true);
                insLittleMans.Add(ins.transform);
                ins.GetComponent<LittleMan>().EnemyIns(transform, i);
            }

            yield return null;
        }
    }


    IEnumerator HideLittleMan()
    {
        yield return new WaitForSeconds(0.5f);
        // Uses the same i-- retry as the spawners: a mismatched follower costs a point, is removed
        // from the list, and the index is checked again.
        for (int i = 0; i < insLittleMans.Count; i++)
        {
            if (insLittleMans[i].gameObject.layer != gameObject.layer)
            {
                ScoresControl(-1);
                i--;
            }
            else
            {
                insLittleMans[i].gameObject.SetActive(false);
            }

            yield return null;
        }
    }

    void TargetFind()
    {
        int a = Random.Range(0, bornPos.Length);
        target = bornPos[a];

    }


    private void OnTriggerStay(Collider other)
    {
        // With no score left, death comes from a little man on a layer above 11, or from a player
        // or enemy body, within 3 units. The kill is credited through gameControl only when the
        // player is responsible, either directly or through a little man whose target is the
        // player.
        if (scores <= 0)
        {
            if (Vector3.Distance(transform.position, other.transform.position) < 3f)
            {
                GameObject gm = other.gameObject;
                if (gm.tag == "littleMan" && gm.layer > 11)
                {
                    if (gm.GetComponent<LittleMan>().target.tag == "Player")
                    {
                        gameControl.EnemyKill(overHeadName.text);
                    }
                    AudioSource.PlayClipAtPoint(beKillMusic, transform.position, 1);

                    //死亡吐出小人
                    for (int i = 0; i < 3; i++)
                    {
                        // Three little men drop at the death spot before the enemy is hidden and
                        // moved far below the map.
                        littleManBorn.LittleManIns(transform.position);
                    }
                    gameControl.EnemysAllDieTest();
                    overHeadInfor.position = new Vector3(0, -100, 0);
                    gameObject.SetActive(false);
                    transform.position = new Vector3(0, -1000, 0);
                }
                else if (gm.tag == "Player" || gm.tag == "enemy")
                {
                    if (gm.tag == "Player")
                    {
                        gameControl.EnemyKill(overHeadName.text);
                    }

                    AudioSource.PlayClipAtPoint(beKillMusic, transform.position, 1);

                    for (int i = 0; i < 3; i++)
                    {
                        littleManBorn.LittleManIns(transform.position);
                    }
                    gameControl.EnemysAllDieTest();
                    overHeadInfor.position = new Vector3(0, -100, 0);
                    gameObject.SetActive(false);
                    transform.position = new Vector3(0, -1000, 0);
                }
            } 


        }


        // Every half second of contact, scores are compared. Against an equal or higher score, the
        // enemy flees to the first spawn point within 80 degrees of the direction away from the
        // rival, or to a random one if none qualifies. Against a lower score it chases, with 0.1
        // added so the next check comes sooner.
        if (other.tag == "Player" || other.tag == "enemy")
        {
            enemyComing = true;
            if (reflectTime > 0.5f)
            {
                reflectTime = 0;
                if (other.GetComponent<Scores>().score >= scores)
                {

                    int id = Random.Range(0, bornPos.Length);
                    Vector3 pos = bornPos[id].position;
                    foreach (var item in bornPos)
                    {
                        Vector3 vector1 = transform.position - other.transform.position;
                        Vector3 vector2 = item.position - transform.position;
                        if (Vector3.Angle(vector1, vector2) < 80)
                        {
                            pos = item.position;
                            break;
                        }
                    }
                    enemyAgent.SetDestination(pos);
                }
                else
                {
                    enemyAgent.SetDestination(other.transform.position);
                    reflectTime += 0.1f;
                }
            }
        }
        else if (other.tag == "littleMan" && other.gameObject.layer > 11 && other.gameObject.layer != gameObject.layer)
        {
            enemyComing = true;
            if (reflectTime > 0.5f)
            {
                reflectTime = 0;
                if (other.GetComponent<LittleMan>().target.GetComponent<Scores>().score >= scores)
                {
                    int id = Random.Range(0, bornPos.Length);
                    Vector3 pos = bornPos[id].position;
                    foreach (var item in bornPos)
                    {
                        Vector3 vector1 = transform.position - other.transform.position;
                        Vector3 vector2 = item.position - transform.position;
                        if (Vector3.Angle(vector1, vector2) < 80)
                        {
                            pos = item.position;
                            break;
                        }
                    }
                    enemyAgent.SetDestination(pos);
                }
                else
                {
                    enemyAgent.SetDestination(other.transform.position);
                    reflectTime += 0.1f;
                }
            }
        }
        else
        {
            // Any other collider inside the trigger clears the flag, so steering toward target
            // resumes.
            enemyComing = false;
        }

    }

    private void OnTriggerExit(Collider other)
    {
        if (other.tag == "Player" || other.tag == "enemy")
        {
            enemyComing = false;
        }
    }

    void TargetReFind()
    {
        Transform target = null;
        // When the player leads, spawn points more than 30 units from the player are preferred. A
        // pick is made only if at least two qualify; otherwise any spawn point is drawn at random.
        if (playScores.score > scores)
        {
            List<Transform> findTarget = new List<Transform>();
            foreach (var item in bornPos)
            {
                if (Vector3.Distance(item.position, play.position) > 30f)
                {
                    findTarget.Add(item);
                }
            }

            if (findTarget.Count > 1)
            {
                int a = Random.Range(0, findTarget.Count);
                target = findTarget[a];
            }
        }

        if (target != null)
        {
            this.target = target;
        }
        else
        {
            TargetFind();
        }


    }

    public void ScoresControl(int num)
    {
        scores += num;
        // Score is clamped to 0–500. The trigger radius is 7.5 + 0.1 × score, clamped to 7–15, so
        // 30 points gives 10.5 and 75 or more gives 15.
        scores = Mathf.Clamp(scores, 0, 500);
        scoress.score = scores;
        sphereCollider.radius = Mathf.Clamp(7.5f + (0.1f * scores), 7f, 15f);
        overHeadScore.text = scores + "";

        // maxscore only accumulates gains. Losses prune pool entries on another layer, iterating
        // backward so RemoveAt does not skip the next item.
        if (num > 0)
        {
            scoress.maxscore += num;
        }
        else if (num < 0)
        {
            for (int i = insLittleMans.Count - 1; i >= 0; i--)
            {
                if (insLittleMans[i].gameObject.layer != gameObject.layer)
                {
                    insLittleMans.RemoveAt(i);
                }
            }
        }

        // Overhead scale is 1 + 0.05 × score, capped at 3, so 20 points gives 2.
        float targetScoal = 1 + Mathf.Clamp(scores * 0.05f, 0, 2);
        overHeadInfor.localScale = new Vector3(targetScoal, targetScoal, targetScoal);
    }
}

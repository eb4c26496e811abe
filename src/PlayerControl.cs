/*
 * Moves the player forward at a constant 8 units per second once the game has started, turning
 * toward the joystick's cardir. It keeps the overhead name panel trailing above the player.
 * ScoresControl, which LittleMan reaches through SendMessage, updates the score, camera distance,
 * label size and height. Trigger and collision contacts end the game through GameControl only
 * while the score is 0 and isRestd is false. ReadColor applies playMaterial and passes its
 * _BackColor to the name UI and Scores.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PlayerControl : MonoBehaviour
{
    [Header("玩家移动")]
    public YaoGanControl YaoGanControl;
    private float angle;
    public Transform player;
    float speed_ControlNum;
    public int scores;
    public GameControl gameControl;

    [Header("相机控制")]
    public CameraFollow cameraFollow;

    [Header("分数")]
    public Scores scoress;

    [Header("头顶信息")]
    public Transform overHeadInfor;
    public Text overHeadName;
    public Text overHeadScore;
    float nameHigh = 3;
    [Header("颜色")]
    public Color thisColor;
    public Image nameBg;
    public Material playMaterial;

    [Header("名字们")]
    public Transform[] names;
    // Start is called before the first frame update
    void Start()
    {
        PlayColorRead();
    }

    // Update is called once per frame
    void Update()
    {
        if (YaoGanControl.isturn)
        {
            // Vector3.Angle is unsigned, so the sign of the cross product's up component picks the
            // side. cardir (1,0,0) gives a cross of (0,1,0), so the yaw is +90. cardir (-1,0,0)
            // gives (0,-1,0), so the yaw is -90.
            angle = Vector3.Angle(Vector3.forward, YaoGanControl.cardir);
            Vector3 cardire = Vector3.Cross(Vector3.forward, YaoGanControl.cardir);
            angle *= Mathf.Sign(Vector3.Dot(cardire, Vector3.up));
            Quaternion rotationss = Quaternion.Euler(0, angle, 0);
            player.transform.rotation = Quaternion.Lerp(player.transform.rotation, rotationss, 4 * Time.deltaTime);
        }
        if (gameControl.gameIsStar)
        {
            player.transform.Translate(Vector3.forward * 8 * Time.deltaTime, Space.Self);
        }

        // The panel eases toward a point nameHigh above the player instead of snapping to it.
        overHeadInfor.position = Vector3.Lerp(overHeadInfor.position, transform.position + new Vector3(0, nameHigh, 0),10*Time.deltaTime);

        // While isRestd is set, the death checks are skipped. After 3 seconds the flag clears and
        // restime reloads for the next use.
        if (isRestd)
        {
            restime -= Time.deltaTime;
            if(restime <= 0)
            {
                restime = 3;
                isRestd = false;
            }
        }
    }

    public void ScoresControl(int num)
    {
        // The score stays between 0 and 1000. Camera distance is 12 plus the score, capped at 32,
        // so score 5 gives 17 and score 20 or more gives 32.
        scores += num;
        scores = Mathf.Clamp(scores, 0, 1000);
        cameraFollow.camDistance = Mathf.Clamp(12+scores * 1, 0, 32);
        scoress.score = scores;
        overHeadScore.text = scores + string.Empty;
        if (num > 0)
        {
            // maxscore only accumulates gains, so losses never lower it.
            scoress.maxscore += num;
        }
        // Name height and scale both grow by 0.05 per point up to +2. Score 20 gives a height of 4
        // and a scale of 2, and score 40 or more gives 5 and 3.
        nameHigh = 3 + Mathf.Clamp(scores * 0.05f, 0, 2);

        float nameSzs = 1 + Mathf.Clamp(scores * 0.05f, 0, 2);
        overHeadInfor.localScale = new Vector3(nameSzs, nameSzs, nameSzs);
    }

    public bool isRestd = false;
    public float restime = 3f;
    private void OnTriggerEnter(Collider other)
    {

        // The score is clamped at 0, so these contacts are fatal only at exactly 0 points and
        // outside the rest period.
        if (!isRestd && scores <= 0)
        {
            GameObject otherGamObj = other.gameObject;
            if (otherGamObj.tag == "littleMan" && otherGamObj.layer > 12)
            {
                string enemyName = otherGamObj.GetComponent<LittleMan>().target.GetComponent<EnemyAI>().overHeadName.text;
                gameControl.PlayDeadGameOver(enemyName);
            }
            else if (otherGamObj.tag == "enemy" && otherGamObj.GetComponent<Scores>().score > scores && Vector3.Distance(otherGamObj.transform.position, transform.position) < 3)
            {
                string enemyName = otherGamObj.GetComponent<EnemyAI>().overHeadName.text;
                gameControl.PlayDeadGameOver(enemyName);
            }
        }
    }


    private void OnCollisionEnter(Collision collision)
    {
        if (!isRestd && scores <= 0)
        {
            GameObject otherGamObj = collision.gameObject;
            if (otherGamObj.tag == "littleMan" && otherGamObj.layer == 10)
            {
                string enemyName = otherGamObj.GetComponent<LittleMan>().target.GetComponent<EnemyAI>().overHeadName.text;
                gameControl.PlayDeadGameOver(enemyName);
            }
            else if (otherGamObj.tag == "enemy" && Vector3.Distance(otherGamObj.transform.position, transform.position) < 3)
            {
                string enemyName = otherGamObj.GetComponent<EnemyAI>().overHeadName.text;
                gameControl.PlayDeadGameOver(enemyName);
            }
        }
    }
        /// <summary>
        /// 颜色读取
        /// </summary>
        public void PlayColorRead()
    {
        StartCoroutine(ReadColor());
    }
    /// <summary>
    /// The short wait comes before the material is assigned. The color is then read from the
    /// assigned material, so the name text, its background and Scores all share the same
    /// _BackColor.
    /// </summary>
    IEnumerator ReadColor()
    {
        yield return new WaitForSeconds(0.2f);

        GetComponent<MeshRenderer>().material = playMaterial;//填入球赋予当前材质球
        thisColor = GetComponent<MeshRenderer>().material.GetColor("_BackColor");
        overHeadName.color = thisColor;
        nameBg.color = thisColor;
        scoress.thisColor = thisColor;

    }
}

/*
 * Runs one timed round of the game. Start sizes the screen, restores the saved name and colour,
 * names the enemies and places the player, and GameStar then switches the round on. While
 * gameIsStar is set, Update refreshes the leaderboard every 1.5 s, counts a 120-second timer down,
 * fires timed events and places pointers toward the three nearest enemies. GameOver ends the round
 * when time runs out or when EnemysDieCount finds eight enemies inactive; PlayDeadGameOver shows a
 * second result panel and hides the player, and ResetHumanResult undoes that. enemyList and
 * enemynameList are filled together and share indices, and the ranking methods find the player in
 * a sorted list by the name stored in PlayerPrefs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class GameControl : MonoBehaviour
{
    public Transform play;
    public GameObject[] enemys;
    public GameObject playKeep;
    public Animator animator_play;
    public Transform[] playPos;
    /// <summary>
    /// Set when the application is paused, so that OnApplicationPause sends its resume call only
    /// once per pause/resume pair.
    /// </summary>
    bool isBack;
    public GameObject littleMan;
    /// <summary>
    /// Holds only the entries of enemys tagged "enemy"; index i here matches index i in
    /// enemynameList.
    /// </summary>
    List<GameObject> enemyList=new List<GameObject>();
    List<string> enemynameList = new List<string>();
    [Header("游戏开关")]
    public bool gameIsStar;
    public GameObject gameStarPanel;
    public GameObject gamingPanel;
    public Text playNameText;
    //排行榜
    [Header("排行榜")]
    public InputField playNameInput;
    public Text[] rankTexts;
    public Image[] rankImage;
    public GameObject rank4;
    /// <summary>
    /// Seconds since the last Rank call; Update resets it after each refresh.
    /// </summary>
    float rankTime;
    public Transform crown;
    /// <summary>
    /// Transform the crown follows; Start sets it to the player, and Rank moves it to whoever
    /// leads.
    /// </summary>
    Transform crownTarget;
    public Text timeDownText;
    //gameover
    [Header("游戏结束")]
    public GameObject gameOverUI;
    public Text[] gameOverRankTexts;
    public Image[] rankBgs;
    //玩家死亡
    [Header("玩家被击杀")]
    public GameObject gameOverUI2;
    public Text deadPlayRankText;
    public Text gameOverEnemyName;
    //指向
    [Header("目标指向")]
    public Transform[] posPiont_Image;
    public Text[] posPiont_Text;
    /// <summary>
    /// How many nearest-enemy pointers are live, from 0 to 3, recomputed every two seconds by
    /// TargetFind.
    /// </summary>
    int minnum;
    float targetFindTime;
    /// <summary>
    /// Width and height of the 720-wide canvas set by SetResolution, used to clamp pointer
    /// positions.
    /// </summary>
    float showWidth;
    float showHeight;

    //击杀敌人提示
    [Header("击杀敌人提示")]
    public RectTransform enemyKillBG;
    public RectTransform enemyKillText;
    /// <summary>
    /// Kill count; it is also the index into killMusic for the next kill sound.
    /// </summary>
    int enemyKillNum=0;
    public Text enemyKillText_Num;
    public Text enemyKillText_Name;
    public Animator killAnimator;
    [Header("游戏时间")]
    float timeDown = 120;
    /// <summary>
    /// Cooldown for the kill banner: EnemyKill sets it to 5 and Update lowers it each frame, so the
    /// slide-in only restarts once it is below zero.
    /// </summary>
    float killTime;
    //敌人的名字库
    [Header("名字赋予")]
    string[] enenmyName = { "可爱的琳琳", "想养一只猫", "不准吃我", "兄弟别跑了",
    "克星", "野兽先辈", "我叫山鸡", "打个响指", "灵修夫妇", "抱走夜神大大",
    "抓根宝来了", "乖乖站好别动", "静", "且听风吟", "富贵且帅气", "大吉大利", "今晚吃鸡",
    "情殇离愁", "黑梦", "麻辣香锅", "萌萌小师妹", "日常摸鱼", "天香碎梦", "繁花易落", "乡愁离愁",
    "往后余生相伴","伏地魔在此","没有三级头","爱狐妖的和尚","梦醒时分","樱花树下的你","余生只爱你",
    "勉强的微笑","刻骨铭心的痛","要么爱要么恨","离殇诉衷肠","缘深缘浅缘散","一生一世一人","三世桃花为你",
    "且萌且呆","为了中国梦","努力变大","就是欺负你","我上面有人","缕缕相思成画","佳人檐下抚琴","凤凰涅磐",
    "唯求一生一世","明月依旧","浮生未歇","一曲伶仃谣","眉间雪落","牵丝戏无悔","霁夜品新茶",
    "风雨潇潇","琴心已死","女装大佬何在","温润如玉","幽狐月下行","空山听鸟语","燕都听旧事",
    "为你倾尽天下","忘了带手机","风雨行","厚德载物","竹马弄青梅","落花伴流水","往事成灰","皎若云间月",
    "愿得一人心","为你守候千年","杜鹃泣血","花谢花飞","袅袅玉生烟","书画三千里","依井盼归堂","煮酒论天下",
    "前尘事已定","落尽尘世繁华","聚散离愁再逢"};
    /// <summary>
    /// Centre of the canvas, with the height stored in z so it can be added to a world-space x/z
    /// offset.
    /// </summary>
    Vector3 screenPos = new Vector3(0, 0, 0);
    float devValue = 10;
    public AudioClip[] killMusic;
    //load加载
    [Header("load加载")]
    public GameObject loadPanel;
    public Text tipsText;
    string[] tipString = { "人多吃人少！", "离厉害的人群远点比较好！", "注意剩余时间哦！" };
    /// <summary>
    /// The up to three nearest enemies picked by TargetFind, indexed like posPiont_Image and
    /// posPiont_Text.
    /// </summary>
    List<Transform> posTargets = new List<Transform>();
    //颜色切换
    [Header("颜色切换")]
    string[] playerColor = { "#0000ff", "#00ffff", "#ff4083", "#ff0000", "#FFFF00",
    "#00ff00","#ff3000","#9600ff","#00ff70","#7eff00","#9e5eff" };
    /// <summary>
    /// Hex string of the player's current colour, which EnemyColorGive leaves out when colouring
    /// enemies.
    /// </summary>
    string playColorName;
    public Material playMaterial;
    public Material[] enemyMaterial;
    //倒计时
    [Header("倒计时")]
    public GameObject timeDownFather;
    public GameObject[] timeDowns;
    /// <summary>
    /// Which timed event fires next in TimeDown; each step only fires once this counter reaches its
    /// value.
    /// </summary>
    int timeDownnum;
    //箱子
    [Header("箱子放入")]
    public GameObject[] boxs;
    // Start is called before the first frame update
    void Start()
    {
        // Runs first so that showWidth, showHeight and screenPos are set before TargetFind uses
        // them.
        SetResolution();
        GameBeginTest();
        EnemyInfor();
        Loading();
        // Sets playColorName, which GameStar later needs when EnemyColorGive picks enemy colours.
        PlayColorTest();
        PlayRandomPos();
        // Gives the crown a target from the first frame, since Update moves it even before the
        // round starts.
        crownTarget = play;
        playNameInput.enabled=false;
        // Replaces any saved name shown in the input with a fixed default; playNameText keeps the
        // saved name from GameBeginTest.
        playNameInput.text = "我";
    }

    // Update is called once per frame
    void Update()
    {
        if (gameIsStar)
        {
            rankTime += Time.deltaTime;
            if (rankTime > 1.5f)
            {
                Rank();
                rankTime = 0;
            }

            // The label truncates the float: 75.4 seconds becomes 75, shown as 01:15.
            timeDown -= Time.deltaTime;
            timeDownText.text = string.Format("{0:d2}:{1:d2}", (int)timeDown / 60, (int)timeDown % 60);
            if (timeDown <= 0)
            {
                // Forced to 00:00 because a negative timeDown would truncate to a value like 00:-0
                // and TimeDown's final step would never match.
                timeDownText.text = "00:00";
                gameIsStar = false;
                GameOver();
            }

            // Runs after the label is written this frame, because TimeDown decides by comparing
            // that text with fixed strings.
            TimeDown();

            //目标指向
            TargetFind();
        }

        // Lerp factor deltaTime*40 is about 0.67 at 60 fps, so the crown closes most of the gap
        // each frame while staying 1.5 units above its target.
        crown.position= Vector3.Lerp(crown.position, crownTarget.position + crownTarget.up * 1.5f, Time.deltaTime * 40);
        //击杀提示
        killTime -= Time.deltaTime;
    }

    void GameBeginTest()
    {
        // Only a saved name is restored; with no key both texts keep their scene values.
        if (PlayerPrefs.HasKey("playName"))
        {
            playNameInput.text = PlayerPrefs.GetString("playName");
            playNameText.text= PlayerPrefs.GetString("playName");
        }    
    }

    /// <summary>
    /// Spawns five LittleMan copies at the player, each set to follow it, and sends ScoresControl
    /// with 1 to the player once per copy, so the score rises by five calls in total.
    /// </summary>
    public void getMessage(string str)
    {

        for (int i = 0; i < 5; i++)
        {
            GameObject cjLittleMan = Instantiate(littleMan, play.position, play.rotation);
            cjLittleMan.SetActive(true);
            cjLittleMan.GetComponent<LittleMan>().target = play;
            cjLittleMan.gameObject.layer = play.gameObject.layer;

            // The material comes from a Resources asset named after the layer number, so each
            // layer the player can be on needs a matching material file.
            Material littleMan_material = Resources.Load<Material>(cjLittleMan.layer + string.Empty);
            cjLittleMan.GetComponent<LittleMan>().meshRenderer.material = littleMan_material;
            cjLittleMan.GetComponent<LittleMan>().littlMan_BodyMesh.material = littleMan_material;
            cjLittleMan.GetComponent<LittleMan>().animator_littlMan.SetBool("isRun", true);
            cjLittleMan.GetComponent<LittleMan>().littleMan_meshAgent.speed = 8;
            cjLittleMan.GetComponent<LittleMan>().littleMan_meshAgent.angularSpeed = 1080;
            cjLittleMan.GetComponent<LittleMan>().target2 = play.transform;
            cjLittleMan.GetComponent<LittleMan>().iswalk = false;
            play.SendMessage("ScoresControl", 1);
            cjLittleMan.GetComponent<LittleMan>().littleMan_meshAgent.stoppingDistance = 1;
    }
    }

    //游戏开始
    public void GameStar()
    {
        gameIsStar = true;
        animator_play.SetBool("isRun", true);
        EnemyColorGive();
        foreach (GameObject enemy in enemys)
        {
            enemy.SetActive(true);
        }
        playKeep.SetActive(false);
        // An empty name is stored as the same default that Start puts in the input.
        if(playNameInput.text==string.Empty)
        {
            PlayerPrefs.SetString("playName", "我");
        }
        else
        {
            PlayerPrefs.SetString("playName", playNameInput.text);
        }
        playNameText.text=PlayerPrefs.GetString("playName");
        gameStarPanel.SetActive(false);
        gamingPanel.SetActive(true);
        playNameInput.enabled=false;
        // Calls a Java method named "buy" on the current Android activity, once with 1 and once
        // with 3; these calls need the Android player to be running.
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        jc.GetStatic<AndroidJavaObject>("currentActivity").Call<string>("buy", 1);
        jc.GetStatic<AndroidJavaObject>("currentActivity").Call<string>("buy", 3);
    }

    //敌人名字赋予
    void EnemyInfor()
    {
        // Objects in enemys without the "enemy" tag are left out of naming and ranking, though
        // GameStar still activates them.
        foreach(GameObject enemy in enemys)
        {
            if(enemy.tag== "enemy")
            enemyList.Add(enemy.gameObject);
        }

        if(enemyList.Count>0)
        {
            // Copies the name pool so that each pick can be removed, which gives every enemy a
            // different name; it needs at least as many names as tagged enemies.
            List<string> tempNameList = new List<string>();
            foreach(string str in enenmyName)
            {
                tempNameList.Add(str);
            }

            for (int i = 0; i < enemyList.Count; i++)
            {
                int num = Random.Range(0, tempNameList.Count);
                enemynameList.Add(tempNameList[num]);
                //从库中删除掉已经赋予的名字
                tempNameList.RemoveAt(num);
            }
        }
            
        for (int i=0;i< enemyList.Count;i++)
        {
            // Labels each enemy with the name at the same index, keeping enemyList and
            // enemynameList aligned for Rank.
            enemyList[i].GetComponent<EnemyAI>().overHeadName.text = enemynameList[i];
        }
    }

    //排行榜
    void Rank()
    {
        // Builds one entry per tagged enemy plus one for the player from their live scores and
        // colours, then sorts them highest first.
        List<PlayInfor> lists = new List<PlayInfor>();
        for (int i=0;i< enemyList.Count; i++)
        {
            PlayInfor playInfor = new PlayInfor();
            playInfor.name = enemynameList[i];
            GameObject enemy = enemyList[i];
            playInfor.score=enemy.GetComponent<EnemyAI>().scores;
            playInfor.color = enemy.GetComponent<Scores>().thisColor;
            lists.Add(playInfor);
        }
        lists.Add(new PlayInfor { name = PlayerPrefs.GetString("playName"), score = play.GetComponent<PlayerControl>().scores, color = play.GetComponent<Scores>().thisColor });
        // Returning 1 when left is smaller puts larger scores first; List.Sort is not stable, so
        // tied entries can swap order between refreshes.
        lists.Sort((left, right) =>
        {
            if (left.score < right.score) { return 1; }
            else if (left.score == right.score) { return 0; }
            else { return -1; }
        });
        // Writes the top entries to every rank row; it assumes lists has at least rankTexts.Length
        // entries.
        for (int i=0;i< rankTexts.Length;i++)
        {
            rankTexts[i].text ="x"+ lists[i].score+" "+ lists[i].name;
            rankTexts[i].color = lists[i].color;
            rankImage[i].color=lists[i].color;
        }
        foreach(PlayInfor playInfor in lists)
        {
            if(playInfor.name== PlayerPrefs.GetString("playName"))
            {
                int playerIndex= lists.IndexOf(playInfor);
                // Outside the top three the player is shown in the fourth row, overwriting what
                // the loop above wrote there.
                if(playerIndex>2)
                {
                    rank4.SetActive(true);
                    rankTexts[3].text = "x" + playInfor.score + " " + playInfor.name;
                    rankTexts[3].color = playInfor.color;
                    rankImage[3].color = playInfor.color;
                }
                else
                {
                    rank4.SetActive(false);
                }

                //皇冠
                float num = Mathf.Clamp(1 + lists[0].score * 0.05f, 1, 3);
                crown.localScale= new Vector3(num, num, num);

                if(playerIndex== 0)
                {
                    crownTarget = play.transform;
                }
                else
                {
                    // The leader is found by matching its name against the enemy head labels, so
                    // this depends on those labels not changing after EnemyInfor.
                    foreach(GameObject enemy in enemyList)
                    {
                        if(enemy.GetComponent<EnemyAI>().overHeadName.text== lists[0].name)
                        {
                            crownTarget = enemy.transform;
                        }
                    }
                }
            }
        }
    }



    //游戏结束
    public void GameOver()
    {
        GameOverRank();
        // Setting timeScale to 0 freezes Time.deltaTime-based movement and any WaitForSeconds
        // still pending.
        Time.timeScale = 0;
        gameOverUI.SetActive(true);
        gamingPanel.SetActive(false);
    }

    /// <summary>
    /// Same ranking as Rank but by each Scores.score; only enemyList.Count rows are filled and the
    /// player's row background is highlighted.
    /// </summary>
    void GameOverRank()
    {
        List<PlayInfor> lists = new List<PlayInfor>();
        for (int i = 0; i < enemyList.Count; i++)
        {
            PlayInfor playInfor = new PlayInfor();
            playInfor.name = enemynameList[i];
            GameObject enemy = enemyList[i];
            playInfor.score = enemy.GetComponent<Scores>().score;
            lists.Add(playInfor);
        }
        lists.Add(new PlayInfor { name = PlayerPrefs.GetString("playName"), score = play.GetComponent<Scores>().score });
        lists.Sort((left, right) =>
        {
            if (left.score < right.score) { return 1; }
            else if (left.score == right.score) { return 0; }
            else { return -1; }
        });
        int num = Mathf.Min(enemyList.Count, gameOverRankTexts.Length);
        for (int i = 0; i < num; i++)
        {
            gameOverRankTexts[i].text ="x"+ lists[i].score + " " + lists[i].name;
        }
        foreach (PlayInfor playInfor in lists)
        {
            if (playInfor.name == PlayerPrefs.GetString("playName"))
            {
                int playerIndex = lists.IndexOf(playInfor);
                // Highlights the player's row only when the position has a background, for example
                // position 0 tints rankBgs[0] white at 60% opacity.
                if(playerIndex< rankBgs.Length)
                {
                    rankBgs[playerIndex].color = new Color(1, 1, 1, 0.6f);
                }
            }
        }
    }


    //玩家死亡Gameover
    public void PlayDeadGameOver(string enemyName)
    {
        GameOverRank2();
        Time.timeScale = 0;
        // Rich-text tags colour the enemy name red between two white phrases.
        gameOverEnemyName.text = "<color=#FFFFFFFF>你被</color><color=#FF0000FF>" + enemyName + "</color><color=#FFFFFFFF>除名!</color>";
        gameOverUI2.SetActive(true);
        gamingPanel.SetActive(false);
        gameIsStar =false;
        if (play.gameObject.activeSelf)
        {
            play.gameObject.SetActive(false);
        }
        // Same Android "buy" call as GameStar, here with 4.
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        jc.GetStatic<AndroidJavaObject>("currentActivity").Call<string>("buy", 4);
    }
    public void loseAD()
    {
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        jc.GetStatic<AndroidJavaObject>("currentActivity").Call<string>("buy", -1);
    }
    public void ResetHuman()
    {
        Debug.Log("dev---------------" + gameObject.transform.name);
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        jc.GetStatic<AndroidJavaObject>("currentActivity").Call<string>("buy", 20);
    }

    /// <summary>
    /// Unity calls this with true on pause and false on resume; the call with 2 runs only on a
    /// resume that follows a pause.
    /// </summary>
    void OnApplicationPause(bool pause)
    {
        if(pause)
        {
            isBack = true;
        }
        else
        {
            if(isBack)
            {
                AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                jc.GetStatic<AndroidJavaObject>("currentActivity").Call<string>("buy", 2);
                isBack = false;
            }
        }
    }

    /// <summary>
    /// Ranks by maxscore rather than score and writes only the player's one-based place, so first
    /// place shows as #1.
    /// </summary>
    void GameOverRank2()
    {
        List<PlayInfor> lists = new List<PlayInfor>();
        for (int i = 0; i < enemyList.Count; i++)
        {
            PlayInfor playInfor = new PlayInfor();
            playInfor.name = enemynameList[i];
            GameObject enemy = enemyList[i];
            playInfor.score = enemy.GetComponent<Scores>().maxscore;
            lists.Add(playInfor);
        }
        lists.Add(new PlayInfor { name = PlayerPrefs.GetString("playName"), score = play.GetComponent<Scores>().maxscore });
        lists.Sort((left, right) =>
        {
            if (left.score < right.score) { return 1; }
            else if (left.score == right.score) { return 0; }
            else { return -1; }
        });
        int num = Mathf.Min(enemyList.Count, gameOverRankTexts.Length);
        for (int i = 0; i < num; i++)
        {
            gameOverRankTexts[i].text = lists[i].score + " " + lists[i].name;
        }
        foreach (PlayInfor playInfor in lists)
        {
            if (playInfor.name == PlayerPrefs.GetString("playName"))
            {
                int playerIndex = lists.IndexOf(playInfor);
                deadPlayRankText.text = "#" + (playerIndex + 1);
            }
        }
    }
    //复活
    public void GameReStar()
    {
        // Random.Range with ints excludes the upper bound, so values 4 to 9 pass and the call with
        // 7 happens in six of ten restarts.
        if(Random.Range(0,10)>3)
        {
            AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            jc.GetStatic<AndroidJavaObject>("currentActivity").Call<string>("buy", 7);
        }
        // Reloads scene index 1 and resets timeScale, which GameOver and PlayDeadGameOver had set
        // to 0.
        SceneManager.LoadScene(1);
        Time.timeScale = 1;
    }

    public void GameQuit()
    {
        Application.Quit();
    }

    //目标照片指向
    void TargetFind()
    {
        // The nearest-three list is rebuilt only every two seconds; the pointer positions below
        // update every frame.
        targetFindTime += Time.deltaTime;
        if (targetFindTime > 2)
        {
            List<EnemyDistance> enemyDistances = new List<EnemyDistance>();
            for (int i = 0; i < enemys.Length; i++)
            {
                if (enemys[i].activeSelf)
                {
                    // Only active enemies are measured, so with fewer than three left minnum drops
                    // and unused pointers stay hidden.
                    enemyDistances.Add(new EnemyDistance { transform = enemys[i].transform, distance = Vector3.Distance(enemys[i].transform.position, play.position) });
                }
            }

            enemyDistances.Sort((left, right) =>
            {
                if (left.distance < right.distance)
                {
                    return -1;
                }
                else if (left.distance == right.distance)
                { return 0; }
                else { return 1; }
            });

            minnum = Mathf.Min(enemyDistances.Count, 3);
            posTargets.Clear();
            foreach(Transform poss in posPiont_Image)
            {
                poss.gameObject.SetActive(false);
            }
            for (int i = 0; i < minnum; i++)
            {
                posTargets.Add(enemyDistances[i].transform);
                posPiont_Text[i].text = enemyDistances[i].transform.GetComponent<Scores>().score + string.Empty;
                posPiont_Image[i].GetComponent<Image>().color= enemyDistances[i].transform.GetComponent<Scores>().thisColor;
                posPiont_Image[i].gameObject.SetActive(true);
            }

            targetFindTime = 0;
        }

        if (minnum > 0)
        {
            for (int i = 0; i < minnum; i++)
            {
                // World offset from the player is scaled by 30 to canvas units, with world z
                // mapped to screen y.
                Vector3 vector3 = (posTargets[i].position - play.transform.position) * 30;
                
                // Clamps the pointer inside a margin of 100 units left and right and 60 top and
                // bottom; on a 1080x2340 screen the canvas is 720x1560, so x stays in 100..620 and
                // y in 60..1500.
                Vector3 target = new Vector3(Mathf.Clamp(vector3.x+ screenPos.x, devValue*10, showWidth-devValue*10), Mathf.Clamp(vector3.z+ screenPos.z, devValue*6, showHeight-devValue*6), 0);
                // Hides the pointer when it lies within 720 - 380 = 340 units of the centre;
                // clamped x can be at most 260 from centre, so only targets far up or down the
                // screen get a pointer.
                if(Vector3.Distance(target, new Vector3(screenPos.x, screenPos.z, 0))<showWidth-devValue*38)
                {
                    posPiont_Image[i].gameObject.SetActive(false);
                }
                else
                {
                    posPiont_Image[i].gameObject.SetActive(true);
                    posPiont_Image[i].position = target;
                }
            }
        }

    }


    //击杀对手提示
    public void EnemyKill(string enemyName)
    {
        
        // Plays the sound at index enemyKillNum before it is increased, so the first kill uses
        // killMusic[0].
        AudioSource.PlayClipAtPoint(killMusic[enemyKillNum], play.position, 1);
        enemyKillNum++;
        enemyKillText_Num.text = "成功击杀" + enemyKillNum + "名对手！";
        enemyKillText_Name.text = enemyName + string.Empty;

        // While the cooldown runs, later kills only update the texts, which the banner already on
        // screen shows.
        if (killTime < 0)
        {
            StartCoroutine("EnemyKillBG");
            StartCoroutine("EnemyKillName");
            killTime = 5;
        }
    }

    /// <summary>
    /// Slides the background in at 1000 units per second to x 746, sets beKill, holds two seconds,
    /// then slides back and snaps to exactly zero.
    /// </summary>
    IEnumerator EnemyKillBG()
    {
        yield return new WaitForSeconds(0.1f);
        // Stops at 745 because MoveTowards aims at 746, so the loop always ends once the step
        // passes that point.
        while (enemyKillBG.localPosition.x < 745)
        {
            enemyKillBG.localPosition = Vector3.MoveTowards(enemyKillBG.localPosition, new Vector3(746, 0, 0), Time.deltaTime*1000);
            yield return null;
        }
        killAnimator.SetBool("beKill", true);
        yield return new WaitForSeconds(2);
        while (enemyKillBG.localPosition.x >1)
        {
            enemyKillBG.localPosition = Vector3.MoveTowards(enemyKillBG.localPosition, new Vector3(0, 0, 0), Time.deltaTime * 1000);
            yield return null;
        }
        enemyKillBG.localPosition = new Vector3(0, 0, 0);
        killAnimator.SetBool("beKill", false);
    }

    /// <summary>
    /// Starts one second after the background so the name text follows it in, holds one second and
    /// returns.
    /// </summary>
    IEnumerator EnemyKillName()
    {
        yield return new WaitForSeconds(1);
        while (enemyKillText.localPosition.x < 745)
        {
            enemyKillText.localPosition = Vector3.MoveTowards(enemyKillText.localPosition, new Vector3(746, 0, 0), Time.deltaTime * 1000);
            yield return null;
        }
        yield return new WaitForSeconds(1);
        while (enemyKillText.localPosition.x > 1)
        {
            enemyKillText.localPosition = Vector3.MoveTowards(enemyKillText.localPosition, new Vector3(0, 0, 0), Time.deltaTime * 1000);
            yield return null;
        }
        enemyKillText.localPosition = new Vector3(0, 0, 0);
    }

    /// <summary>
    /// Shows a random tip and hides the loading panel after two seconds.
    /// </summary>
    void Loading()
    {
        int num = Random.Range(0,  tipString.Length);
        tipsText.text = "Tips:"+tipString[num];
        StartCoroutine(LoadingCancel());
    }

    IEnumerator LoadingCancel()
    {
        yield return new WaitForSeconds(2);
        loadPanel.SetActive(false);
        //过关插屏
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        // Android "buy" call with 5, made once the loading panel is hidden.
        jc.GetStatic<AndroidJavaObject>("currentActivity").Call<string>("buy", 5);
    }

    /// <summary>
    /// Steps the saved colour index by num and wraps: at index 10 of 11, +1 gives 0, and at 0, -1
    /// gives 10.
    /// </summary>
    public void PlayColorControl(int num)
    {
        int colorNum = 0;
        if (PlayerPrefs.HasKey("playColornum"))
        {
            colorNum = PlayerPrefs.GetInt("playColornum");
        }
        colorNum = colorNum + num;
        if (colorNum < 0)
        {
            colorNum = playerColor.Length - 1;
        }
        else if (colorNum >= playerColor.Length)
        {
            colorNum = 0;
        }
        Color color;
        // TryParseHtmlString leaves the out colour at its default if parsing fails; its return
        // value is not checked here.
        ColorUtility.TryParseHtmlString(playerColor[colorNum], out color);
        playMaterial.SetColor("_BackColor", color);
        PlayerPrefs.SetInt("playColornum", colorNum);
        playColorName = playerColor[colorNum];
    }

    void PlayColorTest()
    {
        // A saved index is used as is, so it must still be within playerColor.
        if (PlayerPrefs.HasKey("playColornum"))
        {
            int colorNum = PlayerPrefs.GetInt("playColornum");
            Color color;
            ColorUtility.TryParseHtmlString(playerColor[colorNum], out color);
            playMaterial.SetColor("_BackColor", color);
            playColorName = playerColor[colorNum];
        }
        else
        {
            int colorNum = 0;
            Color color;
            ColorUtility.TryParseHtmlString(playerColor[colorNum], out color);
            playMaterial.SetColor("_BackColor", color);
            playColorName = playerColor[colorNum];
        }
    }

    void TimeDown()
    {
        // Each step matches the exact label text once, in order: the first box at 01:00, the
        // second at 00:30, then countdown objects at 00:10 and 00:05, and the parent hidden at
        // 00:00.
        if (timeDownText.text == "01:00" && timeDownnum == 0)
        {
            timeDowns[0].SetActive(true);
            timeDownnum += 1;
            //随机抽取一个箱子放置地图
            int num = Random.Range(0, boxs.Length);
            boxs[num].SetActive(true);
            // Each spawned box gets its own layer, 21 for the first and 22 for the second; if both
            // picks land on the same box, the second overwrites it.
            boxs[num].layer = 21;
        }

        if (timeDownText.text == "00:30" && timeDownnum == 1)
        {
            timeDowns[1].SetActive(true);
            timeDownnum += 1;
            int num = Random.Range(0, boxs.Length);
            boxs[num].SetActive(true);
            boxs[num].layer = 22;
        }

        if (timeDownText.text == "00:10" && timeDownnum == 2)
        {
            timeDowns[2].SetActive(true);
            timeDownnum += 1;
        }

        if (timeDownText.text == "00:05" && timeDownnum == 3)
        {
            timeDowns[3].SetActive(true);
            timeDownnum += 1;
        }

        if (timeDownText.text == "00:00" && timeDownnum == 4)
        {
            timeDownFather.SetActive(false);
            timeDownnum += 1;
        }
    }

    /// <summary>
    /// Keeps the aspect ratio at width 720: a 1080x2340 screen gives 2340*720/1080 = 1560, so
    /// screenPos becomes (360, 0, 780).
    /// </summary>
    void SetResolution()
    {
        int hight = Screen.height;
        int width = Screen.width;
        // Integer arithmetic: the multiply happens before the divide, so the height is truncated
        // only once.
        int scaledHeight = hight * 720/ width;
        Screen.SetResolution(720, scaledHeight, false);
        showWidth = 720;
        showHeight = scaledHeight;
        screenPos = new Vector3(showWidth / 2, 0, showHeight / 2);
    }

    void PlayRandomPos()
    {
        // Puts the player and playKeep at the same randomly picked spawn point.
        int num = Random.Range(0, playPos.Length);
        play.position = playPos[num].position;
        playKeep.transform.position= playPos[num].position;
    }

    public void EnemysAllDieTest()
    {
        StartCoroutine(EnemysDieCount());
    }

    /// <summary>
    /// Waits one second so that enemies removed in the same moment are already inactive, then
    /// counts them.
    /// </summary>
    IEnumerator EnemysDieCount()
    {
        yield return new WaitForSeconds(1);
        int die = 0;
        Color color = new Color(1, 1, 1, 1);
        if (PlayerPrefs.HasKey("playColornum"))
        {
            int colorNum = PlayerPrefs.GetInt("playColornum");
            // Inactive enemies are tinted with the player's saved colour, or white if none is
            // saved.
            ColorUtility.TryParseHtmlString(playerColor[colorNum], out color);
        }

        foreach (GameObject enemy in enemys)
        {
            if (!enemy.activeSelf)
            {
                die += 1;
                enemy.GetComponent<MeshRenderer>().material.SetColor("_BackColor", color);
            }
        }
        // Ends the round only when exactly eight objects in enemys are inactive.
        if (die == 8)
        {
            GameOver();
        }
    }

    /// <summary>
    /// Gives each enemy material a colour from the palette without the player's own colour, in
    /// palette order, so with 11 colours at most 10 materials can be filled.
    /// </summary>
    void EnemyColorGive()
    {
        List<string> enemyColorList = new List<string>();
        foreach (string str in playerColor)
        {
            if (str != playColorName)
            {
                enemyColorList.Add(str);
            }
        }

        for (int i = 0; i < enemyMaterial.Length; i++)
        {
            Color color = new Color();
            ColorUtility.TryParseHtmlString(enemyColorList[i], out color);
            enemyMaterial[i].SetColor("_BackColor", color);
        }
    }

    /// <summary>
    /// Reverses PlayDeadGameOver: hides its panel, restarts time and the round, and reactivates the
    /// player with its run animation.
    /// </summary>
    public void ResetHumanResult(string str)
    {
        gameOverUI2.SetActive(false);
        gamingPanel.SetActive(true);
        Time.timeScale = 1;
        gameIsStar = true;
        if(!play.gameObject.activeSelf)
        {
            play.gameObject.SetActive(true);
            play.Find("playMan").GetComponent<Animator>().SetBool("isRun", true);
            play.GetComponent<PlayerControl>().isRestd = true;
        }
        
    }
}

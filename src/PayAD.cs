using UnityEngine;

public class PayAD : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        GameQuit();
    }

    /// <summary>
    /// 退出游戏出现计费点
    /// </summary>
    void GameQuit()
    {
        // The back key on Android arrives as Escape.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            AndroidJavaClass OpenAndroid = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject jo = OpenAndroid.GetStatic<AndroidJavaObject>("currentActivity");
            // Calls a "buy" method with argument 0 on the current Android activity; the returned
            // state is not used.
            jo.Call<string>("buy", 0);
        }
    }
}

/*
 * Runs a floating virtual joystick. On its first call after a release, OnDragIng moves the base
 * under the pointer and records the knob's center. Each later call clamps the knob to maxRadius
 * and publishes cardir, which PlayerControl reads for steering. OnDragEnd dims the images,
 * recenters the knob, clears cardir and arms the base to jump again on the next drag.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 虚拟摇杆控制
/// </summary>
public class YaoGanControl : MonoBehaviour
{
    public RectTransform yaoGanFather;
    public RectTransform yaoGanTouch;
    public RectTransform yaoGanSon;
    public float maxRadius = 100;
    public float myRadius;
    /// <summary>
    /// While true, the next OnDragIng call moves the base to the pointer. OnDragEnd sets it back to
    /// true.
    /// </summary>
    private bool yaoganfatherbeCreat = true;
    private Vector3 moveBackPos;
    public Vector3 dir;
    public Vector3 cardir;

    public bool isturn;

    void Start()
    {
        // Gives OnDragEnd a center to return to even before any drag has happened.
        moveBackPos = yaoGanTouch.position;
    }

    public void OnDragIng()
    {
        if (yaoganfatherbeCreat)
        {
            yaoGanFather.gameObject.GetComponent<Image>().color = new Color(1f, 1f, 1f, 1f);
            yaoGanSon.gameObject.GetComponent<Image>().color = new Color(1f, 1f, 1f, 1f);

            Vector2 mousePosss = Input.mousePosition;//获取鼠标的位置
            yaoGanFather.position = mousePosss;//摇杆区域移动到鼠标的位置
            moveBackPos = yaoGanTouch.position;//保存摇杆的中心坐标

            yaoganfatherbeCreat = false;
        }
        isturn = true;
        // A pointer 150 px from the center with maxRadius 100 puts the knob 100 px out in the
        // pointer's direction.
        float radius = Vector3.Distance(Input.mousePosition, moveBackPos);//获取鼠标位置与中心点距离
        float realityRadius = Mathf.Clamp(radius, 0, maxRadius);//实际半径为，限制最大半径
        myRadius = realityRadius;//提供数据给角色移动脚本

        dir = Input.mousePosition - moveBackPos;//鼠标位置与中心点方向向量
        Vector3 zoomdir = dir.normalized;//将方向向量归一化
        yaoGanTouch.position = moveBackPos + zoomdir * realityRadius;//摇杆移动到鼠标位置（摇杆位置）
        Vector3 touchpos = yaoGanTouch.position - moveBackPos;//当前摇杆的方向,提供数据给角色移动脚本
        // Screen y becomes world z, so pushing the knob up steers forward.
        cardir = new Vector3(touchpos.x, 0, touchpos.y).normalized;//提供数据给角色移动脚本
    }

    /// <summary>
    /// 拖拽结束
    /// </summary>
    public void OnDragEnd()
    {

        yaoGanFather.gameObject.GetComponent<Image>().color = new Color(1f, 1f, 1f, 0.1f);
        yaoGanSon.gameObject.GetComponent<Image>().color = new Color(1f, 1f, 1f, 0.1f);

        yaoganfatherbeCreat = true;
        isturn = false;
        yaoGanTouch.position = moveBackPos;//摇杆移动到原始点
        cardir = new Vector3(0, 0, 0);//角色就在方向为(0,0,0)
    }
}

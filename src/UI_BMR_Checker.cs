/*
 * Shows an edge-of-screen marker and direction arrow while the BMR object is outside the main
 * camera's viewport. OnCheck toggles the marker's GameObject when the BMR leaves or re-enters the
 * view. FixedUpdate runs only while the marker is active; it clamps the BMR's viewport point to
 * the screen edge and places the marker and arrow there.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_BMR_Checker : MonoBehaviour
{
    public Transform Tr;

    public Camera CamMain;

    public RectTransform Tr_MarkerPivot;

    public RectTransform Tr_ArrowPivot;

    public Image Img_Arrow;

    public Sprite[] Ico_Arrows;

    private D_Arrow nowArrow = D_Arrow.D4;

    private D_Arrow arrow_check;

    private Vector3 BMR_ScreenPoint;

    private Vector3 bmrPos;

    private Vector3 newPos;

    private float newX;

    private float newY;

    private bool isOn;

    private bool outL;

    private bool outR;

    private bool outD;

    private bool outU;

    public void OnCheck()
    {
        BMR_ScreenPoint = CamMain.WorldToViewportPoint(BMR.Instance.bmr_Tr.position);

        bool check = BMR_ScreenPoint.x > 1.0f || BMR_ScreenPoint.x < 0.0f || BMR_ScreenPoint.y < 0.0f || BMR_ScreenPoint.y > 1.0f;

        if(isOn != check)
        {
            // On becoming visible, the marker is parked at (-1000,-1000) until FixedUpdate places
            // it.
            if(check)
                Tr.position = new Vector3(-1000,-1000,0);
            
            isOn = check;
            gameObject.SetActive(check);
        }
    }

    void FixedUpdate()
    {
        BMR_ScreenPoint = CamMain.WorldToViewportPoint(BMR.Instance.bmr_Tr.position);

        outL = BMR_ScreenPoint.x < 0;
        outR = BMR_ScreenPoint.x > 1;
        outD = BMR_ScreenPoint.y < 0;
        outU = BMR_ScreenPoint.y > 1;

        // Clamping keeps the point in [0,1]; for example, viewport (1.3, 0.4) becomes (1, 0.4)
        // with arrow D3.
        if(outL) {
            newX = 0;
        } else if(outR) {
            newX = 1;
        } else {
            newX = BMR_ScreenPoint.x;
        }

        if(outD) {
            newY = 0;
        } else if(outU) {
            newY = 1;
        } else {
            newY = BMR_ScreenPoint.y;
        }

        arrow_check = D_Arrow.D1;
        if(outL && outU) // 좌상
        {arrow_check = D_Arrow.D11;} 
        else if(outL && outD) // 좌하
        {arrow_check = D_Arrow.D7;}
        else if(outR && outU) // 우상
        {arrow_check = D_Arrow.D1;}
        else if(outR && outD) // 우하
        {arrow_check = D_Arrow.D4;}
        else if(outL)// 좌 중앙
        {arrow_check = D_Arrow.D9;}
        else if(outR)// 우 중앙
        {arrow_check = D_Arrow.D3;}
        else if(outU)// 상
        {arrow_check = D_Arrow.D12;}
        else if(outD)// 하
        {arrow_check = D_Arrow.D6;}

        // The sprite changes only when the direction changes. D_Arrow values index Ico_Arrows,
        // which needs eight entries in that order.
        if(arrow_check != nowArrow) {
            nowArrow = arrow_check;
            Img_Arrow.sprite = Ico_Arrows[(int)nowArrow];
        }

        Vector2 newPoit = new Vector2(newX, newY);

        // Using the clamped point as the pivot with zero local position keeps the marker and arrow
        // inside the edge they touch; pivot (1, 0.4) pins the right edge.
        Tr_MarkerPivot.pivot = newPoit;
        Tr_MarkerPivot.localPosition = Vector3.zero;
        
        Tr_ArrowPivot.pivot = newPoit;
        Tr_ArrowPivot.localPosition = Vector3.zero;

        Tr.position = CamMain.ViewportToScreenPoint(newPoit);
    }

    enum D_Arrow : int
    {
        D3 = 0,
        D1 = 1,
        D12 = 2,
        D11 = 3,
        D9 = 4,
        D7 = 5,
        D6 = 6,
        D4 = 7
    }
}

/*
 * Shows a pointing hand with a caption that teaches the player to tap the right half of the screen
 * for cars and the left half for humans. The hand hides once the matching half is tapped. Refresh
 * decides which hint, if any, is visible; it reruns on open and on teach messages, while
 * OnCtrlDown marks a lesson done. The car hint takes priority, and completion of the human lesson
 * is stored locally through HasTeachHuman.
 */
using UnityEngine;
using UnityEngine.UI;

public class ClickTeach : MonoBehaviour
{
    private RectTransform handRT;
    private Text txtHand;
    private TeachInfo teachCars;
    private TeachInfo teachHuman;
    private float handPos = 180;
    private string strRight = "speed up the cars";
    private string strLeft = "speed up the humans";

    /// <summary>
    /// LocalSave key for the human lesson flag.
    /// </summary>
    private const string TEACH_HUMAN = "Has_Teach_Human";
    public bool HasTeachHuman
    {
        get
        {
            return m_hasTeachHuman;
        }
        set
        {
            m_hasTeachHuman = value;
            // The setter also writes the flag to LocalSave, so it survives restarts; Init reads it
            // back.
            LocalSave.SetBool(TEACH_HUMAN, value);
        }
    }

    bool m_hasTeachHuman = false;

    public void Init()
    {
        handRT = Util.GetChildControl<RectTransform>(this.gameObject, "Hand");
        txtHand = Util.GetChildControl<Text>(this.gameObject, "Hand/Text");
        teachCars = Singleton<TeachMgr>.Instance.GetTeachInfo(1);
        teachHuman = Singleton<TeachMgr>.Instance.GetTeachInfo(5);
        // The value is read straight into the field so that loading does not write it back.
        m_hasTeachHuman = LocalSave.GetBool(TEACH_HUMAN, false);
        handRT.gameObject.SetActive(false);
    }

    public void OnOpen()
    {
        // Refresh runs before the handlers are registered, so the hand state is right at open.
        Refresh();
        Send.RegisterMsg(SendType.CtrlDown, OnCtrlDown);
        Send.RegisterMsg(SendType.CanShowTeach, OnCanShowTeach);
        Send.RegisterMsg(SendType.TeachIndexChange, OnTeachIndexChange);
    }


    public void OnClose()
    {
        Send.UnregisterMsg(SendType.CtrlDown, OnCtrlDown);
        Send.UnregisterMsg(SendType.CanShowTeach, OnCanShowTeach);
        Send.UnregisterMsg(SendType.TeachIndexChange, OnTeachIndexChange);
    }

    private void OnCanShowTeach(object[] _objs)
    {
        TeachInfo info = (TeachInfo)_objs[0];
        // Reference comparison, so only the two teach infos cached in Init trigger a refresh.
        if (info == teachCars || info == teachHuman)
        {
            Refresh();
        }
    }

    private void OnTeachIndexChange(object[] _objs)
    {
        Refresh();
    }

    private void OnCtrlDown(object[] _objs)
    {
        var data = (UnityEngine.EventSystems.PointerEventData)_objs[0];
        // Press position as a fraction of screen width; for example, x 540 on a 1080-wide screen
        // gives 0.5, which counts as the right half.
        float screenScale = data.position.x / Screen.width;
        if (screenScale >= 0.5f)//=============train teach
        {
            if (IsShowCarTeach())
            {
                teachCars.SetHasTeach(true);
                handRT.gameObject.SetActive(false);
                Send.SendMsg(SendType.HideClickHand);
            }
        }
        else
        {
            if (IsShowHumanTeach())
            {
                teachHuman.SetHasTeach(true);
                // The human hint checks this flag, not teachHuman.HasTeach, so it has to be set
                // here as well.
                HasTeachHuman = true;
                handRT.gameObject.SetActive(false);
                Send.SendMsg(SendType.HideClickHand);
            }
        }
    }

    private void Refresh()
    {
        if (IsShowCarTeach())
        {
            // The hand sits 180 right for cars and 180 left for humans, and its y stays unchanged.
            ShowTeach(handPos, strRight, ClickType.Right);
        }
        else if (IsShowHumanTeach())
        {
            ShowTeach(-handPos, strLeft, ClickType.Left);
        }
        else
        {
            handRT.gameObject.SetActive(false);
        }
    }

    private void ShowTeach(float pos, string str, ClickType clickType)
    {
        handRT.anchoredPosition = new Vector2(pos, handRT.anchoredPosition.y);
        // The caption is passed through RefLanguage.GetValue before display.
        txtHand.text = RefLanguage.GetValue(str);
        handRT.gameObject.SetActive(true);
        Send.SendMsg(SendType.ShowClickHand, clickType);
    }
    private bool IsShowCarTeach()
    {
        return teachCars.IsShowGuide() && !teachCars.HasTeach();
    }

    private bool IsShowHumanTeach()
    {
        return teachHuman.IsEqualLevel() && !HasTeachHuman;
    }
}

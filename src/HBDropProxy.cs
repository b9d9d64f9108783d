/*
 * Animates one falling object and makes it a clickable reward. Init binds a config and hides the
 * fx child, SetPos places the object at local y 1334, and Drop runs a 3 second linear fall to y 0
 * while sway and tilt tweens of 2 seconds keep flipping sides. When the fall ends, EndFly kills
 * those tweens, settles the object at the origin, then sets isReady and shows fx. A click asks
 * HBMgr to open the reward window, and a successful result sends RemoveHBDrop and hides the object
 * through Reclaim.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class HBDropProxy: MonoBehaviour
{
   /// <summary>
   /// offsetTime is the length of one sway or tilt leg in seconds; width and rotZ are the leg end
   /// points, plus or minus 20 local units on x and 20 degrees on z; flyTime is the length of the
   /// whole fall.
   /// </summary>
   private readonly float offsetTime = 2f;
   private readonly float width = 20f;
   private readonly float rotZ = 20f;
   private readonly float flyTime = 3f;
   
   private Transform fx;
   /// <summary>
   /// These handles let StopAnim and EndFly kill the running chains; each new leg replaces the
   /// stored handle.
   /// </summary>
   private Tweener moveYT;
   private Tweener moveXT;
   private Tweener rotZT;

   /// <summary>
   /// isReady stays false from Init until the settle tween that follows the fall completes.
   /// </summary>
   public bool isReady;
   public HBConfig hBConfig;
   
   private Button btnClick;

   /// <summary>
   /// The listener is added only while btnClick is still null, so calling Init again on the same
   /// object doesn't attach OnClick twice.
   /// </summary>
   public void Init(HBConfig _config)
   {
      hBConfig = _config;
      isReady = false;
      fx = Util.GetChildControl<Transform>(gameObject, "fx");
      fx.gameObject.SetActive(false);
      gameObject.SetActive(true);
      if (btnClick == null)
      {
         btnClick = gameObject.GetComponent<Button>();
         btnClick.onClick.AddListener(OnClick);
      }
   }

   public void SetPos()
   {
      transform.localPosition = new Vector3(0, 1334, 0);
   }
   
   public void Drop()
   {
      // A true result starts the sway at +20 and a false one at -20; MoveX and RotZ then head for
      // the opposite side, so 20 sends x toward -20 and tilts the object to -20 degrees.
      float startX = ToolMgr.RangeTrueOrFalse() ? width : -width;
      MoveX(startX);
      RotZ(startX);
      // The linear ease keeps the fall speed constant, and this completion is the only path into
      // EndFly.
      moveYT = transform.DOLocalMoveY(0f, flyTime)
         .SetEase(Ease.Linear)
         .OnComplete((() =>
         {
            EndFly();
         })); 
   }

   /// <summary>
   /// Each leg's completion starts the next leg from its own target, so x swings 20, -20, 20 until
   /// a Kill. It also restarts RotZ so the tilt stays in step with the sway.
   /// </summary>
   private void MoveX(float x)
   {
      float posX = x > 0 ? -width : width; 
      moveXT = transform.DOLocalMoveX(posX, offsetTime)
         .SetEase(Ease.InOutSine)
         .OnComplete((() =>
         {
            MoveX(posX);
            RotZ(posX);
         }));
   }

   /// <summary>
   /// The object tilts toward the side opposite x, and RotateMode.Fast takes the shortest turn
   /// between -20 and 20 degrees.
   /// </summary>
   private void RotZ(float x)
   {
      float angleZ = x > 0 ? -rotZ : rotZ;
      // MoveX starts a leg here too, so the earlier leg is killed and only one chain runs.
      rotZT?.Kill();
      rotZT = transform.DOLocalRotate(new Vector3(0, 0, angleZ), offsetTime, RotateMode.Fast)
         .SetEase(Ease.InOutSine)
         .OnComplete((() =>
         {
            RotZ(angleZ);
         }));
   }

   private void EndFly()
   {
      // The sway chains are killed so the 0.25 second rotate to zero below leaves the packet upright.
      moveXT?.Kill();
      moveYT?.Kill();
      rotZT?.Kill();
      transform.DOLocalRotate(Vector3.zero, 0.25f);
      transform.DOLocalMove(Vector3.zero, 0.25f).OnComplete((() =>
      {
         isReady = true;
         fx.gameObject.SetActive(true);
      }));
   }

   private void StopAnim()
   {
      moveXT?.Kill();
      moveYT?.Kill();
      rotZT?.Kill();
   }

   /// <summary>
   /// GetHB is passed as the callback that HBMgr stores and later invokes with the result.
   /// </summary>
   private void OnClick()
   {
      SingletonMonoBehavior<HBMgr>.Instance.ShowWindow(hBConfig, GetHB);
   }

   /// <summary>
   /// A failed result changes nothing, so the object stays active and can be clicked again.
   /// </summary>
   private void GetHB(bool success)
   {
      if (success)
      {
         Send.SendMsg(SendType.RemoveHBDrop, this);
         Reclaim();
      }
   }
   
   /// <summary>
   /// Reclaim clears the config, kills the fall and sway tweens and deactivates the object. Init
   /// must run before reuse, because it rebinds the config and reactivates the object.
   /// </summary>
   public void Reclaim()
   {
      hBConfig = null;
      StopAnim();
      gameObject.SetActive(false);
   }
}

/*
 * Shows why a locked item can't be used when it is clicked. lockType picks the localized message:
 * level and event locks put value in place of {tmp}, while battle pass and all other locks use
 * fixed terms. After each accepted click, further clicks are ignored for 2 seconds.
 */
using DG.Tweening;
using I2.Loc;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;


public class TipHelper : MonoBehaviour,IPointerClickHandler
{
    public LockType lockType;
    public int value;
    private bool enable = true;


    public void OnPointerClick(PointerEventData eventData)
    {
        if (!enable)
        {
            return;
        }
        // An empty tween acts as a 2-second timer that re-enables clicks, so rapid taps don't
        // stack notices.
        enable = false;
        Go.to(this, 2f, new GoTweenConfig()).setOnCompleteHandler(c => 
        {
            enable = true;
        });

        if (lockType == LockType.LevelLock)
        {
            NoticeManager.SetNotice(UINoticeType.Normal, LocalizationManager.GetTermTranslation(LanguageTerm.解锁提示3.ToString()).Replace("{tmp}", value.ToString()));
        }
        else if (lockType == LockType.EventLock)
        {
            NoticeManager.SetNotice(UINoticeType.Normal, LocalizationManager.GetTermTranslation(LanguageTerm.解锁提示2.ToString()).Replace("{tmp}", value.ToString()));
        }
        else if (lockType == LockType.BattlepassLock)
        {
            NoticeManager.SetNotice(UINoticeType.Normal, LocalizationManager.GetTermTranslation(LanguageTerm.解锁提示4.ToString()));
        }
        else
        {
            NoticeManager.SetNotice(UINoticeType.Normal, LocalizationManager.GetTermTranslation(LanguageTerm.尚未达到解锁条件.ToString()));
        }
    }
}

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class SignInViewer : FrameBaseViewer
{
    private UIs uis;
    void Awake()
    {
        uis = new UIs(gameObject);
    }
    /// <summary>
    /// Each call adds another PointerClick entry to the trigger on "Data", so calling it twice
    /// would grant the bonus twice per click. Taps after the first, while the coins show, are
    /// ignored.
    /// </summary>
    public void SetAction(UnityAction<BaseEventData> cb)
    {
        EventTrigger trigger = uis.info.GetComponent<EventTrigger>();
        EventTrigger.Entry entry = new EventTrigger.Entry();
        entry.callback.AddListener((s)=>{
            if (uis.coins.gameObject.activeSelf)
                return;
            uis.coins.gameObject.SetActive(true);
            // The half-second delay lets the coin animation show before the callback runs and the
            // 50-coin reward is saved.
            Delay.DelayRun(0.5f,()=>{
                cb.Invoke(s);
                DataManager.inst.playerData.coin+=50;
                DataManager.inst.playerData.FirstLogin=false;
                // Stored as an OLE Automation date, a double counting days.
                DataManager.inst.playerData.lastTime=System.DateTime.Now.ToOADate();
                DataManager.inst.SavePlayerData();
                DataManager.inst.SetEnterTrainTime(2,false);
                UIManager.inst.UpDataHall();
            });
        });
        entry.eventID = EventTriggerType.PointerClick;
        trigger.triggers.Add(entry);
    }
    private class UIs
    {
        public Transform info;
        public Transform coins;
        public UIs(GameObject root)
        {
            info=root.transform.Find("Data");
            coins=root.transform.Find("CoinAnimation");
        }
    }
}

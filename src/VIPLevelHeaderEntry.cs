/*
 * VIP header. On Start it subscribes to user updates, instantiates a VIPProgressEntry prefab under
 * its locator and sets the localized description. Each user update refreshes that progress entry,
 * and OnDestroy removes the subscription.
 */
using UnityEngine;
using Baseball.DAO.Results;


public class VIPLevelHeaderEntry : MonoBehaviour
{
    [Header("Prefabs")]
    public GameObject vipLevelPrefab;
    
    [Header("Locators")]
    public GameObject vipLevelLocator;
    
    [Header("Labels")]
    public UILabel description;

    [Header("Emitters")] 
    public GameObject emitterParent;
    
    private VIPProgressEntry progressEntry;

    private void Start()
    {
        SubscribeToUserUpdate();
        SetVIPLevel();
        SetDescription();
    }

    public void ShowEmitters()
    {
        emitterParent.SetActive(true);
    }

    public void HideEmitters()
    {
        emitterParent.SetActive(false);
    }
    
    private void SetVIPLevel()
    {
        var vipLevelGO = NGUITools.AddChild(vipLevelLocator, vipLevelPrefab);
        progressEntry = vipLevelGO.GetComponent<VIPProgressEntry>();
    }

    private void SetDescription()
    {
        description.text = StringTable.GetExpandedString(
            "vip.levelHeaderDescription");
    }
    
    private void SubscribeToUserUpdate()
    {
        // The subscription is made before the progress entry exists, which the null check in
        // OnUserUpdate covers.
        UserLogic.OnUserUpdate += OnUserUpdate;
    }

    private void UnsubscribeFromUserUpdate()
    {
        UserLogic.OnUserUpdate -= OnUserUpdate;
    }

    private void OnUserUpdate(User u)
    {
        if (progressEntry != null)
        {
            progressEntry.Refresh();
        }
    }

    private void OnDestroy()
    {
        // The handler sits on an event reached through the UserLogic type, so it is removed here
        // when this object is destroyed.
        UnsubscribeFromUserUpdate();
    }
}

using UnityEngine;

/// <summary>
/// Upgrade button in the hangar: an item of one group of DroneObject ("a" to "f"). Its click
/// saves the choice and shows the item on the hangar drone.
/// </summary>
public class UpgradeButton : MonoBehaviour
{
    public static UpgradeButton selectedButton;
    public string groupType = "a";
    public int currentItem = 0;

    public void OnClick()
    {
        selectedButton = this;
        DroneObject.updateSelectedWeapon();
        DroneObject.inst.enableWeapon(groupIds()[currentItem], true);
    }

    int[] groupIds()
    {
        if (groupType == "a") return DroneObject.groupAids;
        if (groupType == "b") return DroneObject.groupBids;
        if (groupType == "c") return DroneObject.groupCids;
        if (groupType == "d") return DroneObject.groupDids;
        if (groupType == "e") return DroneObject.groupEids;
        return DroneObject.groupFids;
    }
}

/*
 * A tab button that shows its number as a label; when clicked, it stops the game manager's
 * coroutines and then asks the shared inventory manager to show that tab.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class TabSelfer : MonoBehaviour
{
    private int MyTabNumber;

    /// <summary>
    /// Static, so the first tab's Start finds the manager and later tabs reuse it.
    /// </summary>
    private static InventoryManager AccIM;
    private void Start()
    {
        if(AccIM == null)
        {
            AccIM = GameObject.Find("InventoryManager").GetComponent<InventoryManager>();
        }
    }

    public void TakeInfo(int TabNumber)
    {
        MyTabNumber = TabNumber;
        transform.Find("Text").GetComponent<Text>().text = TabNumber.ToString();
    }

    public void ClickedOnTab()
    {
        ManagerOfTheGame.instance.StopAllCoroutines();
        AccIM.ShowTab(MyTabNumber);
    }
}

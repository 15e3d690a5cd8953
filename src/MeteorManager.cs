/*
 * Reactivates one Meteor object and starts a new flight through its MeteorSelfer, first after
 * StartTime seconds and then every RepeatTime seconds.
 */
using UnityEngine;
using UnityEngine.UI;

public class MeteorManager : MonoBehaviour {

    public GameObject Meteor;
    MeteorSelfer AccMS;
    public float StartTime, RepeatTime;
	// Use this for initialization
	void Start () {
        AccMS = Meteor.GetComponent<MeteorSelfer>();
        InvokeRepeating("CallMeteor", StartTime, RepeatTime);
    }

    public void CallMeteor()
    {
        Meteor.SetActive(true);
        AccMS.TellMeToMove();
    }
	
}

using UnityEngine;
using CoupledWheelDrive;

public class RaceMenuItem : MonoBehaviour {
    SetCar SC;
    int i;

    string white = "[ffffff]";
    string green = "[99ff00]"; //name
    string end_color = "[-]";
    string red = "[ff0000]";
    string orange = "[F4FA58]";
    string blue = "[00BFFF]";
	void Start () {
        setRaceItem();
	}
    public void setRaceItem()
    {
        SC = Camera.main.GetComponent<SetCar>();
        i = int.Parse(transform.name);
        if (i == -1)
        {
            if (Values.car)
            {
                Drivetrain dt = Values.car.GetComponent<Drivetrain>();
                Values.hp = dt.maxPower;
                Values.torque = dt.maxTorque;
                Values.drivingWheel = dt.transmission;
                Values.MoneyIfLose = 0;
                Values.MoneyIfWin = 1000;
                if ((Values.money >= 250 && Values.hp < 190) || Values.money > 3000)
                {
                    transform.gameObject.SetActive(false);
                }
                else
                {
                    transform.gameObject.SetActive(true);
                }
            }
        }
        else {
            Values.MoneyIfWin = (i + 1) * 500;
            Values.MoneyIfLose = ((i + 1) * 500) / 2;
           
            GameObject m1 = transform.FindChild("+money").gameObject;
            m1.GetComponent<UILabel>().text = "+$" + Values.MoneyIfWin;
            GameObject m2 = transform.FindChild("-money").gameObject;
            m2.GetComponent<UILabel>().text = "-$" + Values.MoneyIfLose;
            SC.setCarValues(SC.CarOrder[i]);
        }

        GameObject t = transform.FindChild("racingItmeLabel").gameObject;
        string s = string.Empty;

        Values.SetPlaceToRace(i);
        if (Values.PlaceToRace == (int)Values.placeIndex.usOne)
        {
            s = "500";
        }
        else if (Values.PlaceToRace == (int)Values.placeIndex.usTwo)
        {
            s = "1000";
        }
        else if (Values.PlaceToRace == (int)Values.placeIndex.usThree)
        {
            s = "2000";
        }

        string tempdone = string.Empty;

        if (PlayerPrefs.GetInt("RacingItemDone" + i, 0) == 1)
        {
            tempdone = blue + "Done!" + end_color + "\n";
        }


        t.GetComponent<UILabel>().text =
            tempdone +green +string.Empty + end_color+ orange  + s  + "m"+ end_color + green + "\nHP:"+ end_color + orange + Values.hp + end_color + green + "\nTorque:" + end_color + orange + Values.torque + end_color + green + "\n" + end_color + orange + Values.drivingWheel.ToString() + end_color;

        if (Values.car)
        {
            float HPToCheck = Values.car.GetComponent<Drivetrain>().maxPower - Values.hp;

            if (HPToCheck >= 50 && Values.hp < 400)
            {
                transform.transform.GetComponent<UISprite>().enabled = true;
                transform.transform.GetComponent<UISprite>().color = Color.red;
            }
            else
            {
                transform.transform.GetComponent<UISprite>().enabled = false;
            }
        }
    }
}

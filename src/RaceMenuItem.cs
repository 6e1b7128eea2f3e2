/*
 * Sets up one offline race button, whose GameObject name is its race index. Index -1 uses the
 * player's own car stats, with 0 lost and 1000 won. That button hides once the player has over
 * 3000 money, or at least 250 with under 190 HP. Other indices set the stakes from the index and
 * load an opponent car through SetCar. Each item writes the shared Values stake and stat fields,
 * so the last item set up leaves its numbers there.
 */
using UnityEngine;
using CoupledWheelDrive;

public class RaceMenuItem : MonoBehaviour {
    SetCar SC;
    int raceIndex;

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
        // int.Parse throws if the object name is not an integer.
        raceIndex = int.Parse(transform.name);
        if (raceIndex == -1)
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
                    gameObject.SetActive(false);
                }
                else
                {
                    gameObject.SetActive(true);
                }
            }
        }
        else {
            // Stakes grow with the index: index 2 wins 1500 and loses 750, and index 0 wins 500
            // and loses 250.
            Values.MoneyIfWin = (raceIndex + 1) * 500;
            Values.MoneyIfLose = ((raceIndex + 1) * 500) / 2;
           
            GameObject winMoneyGO = transform.FindChild("+money").gameObject;
            winMoneyGO.GetComponent<UILabel>().text = "+$" + Values.MoneyIfWin;
            GameObject loseMoneyGO = transform.FindChild("-money").gameObject;
            loseMoneyGO.GetComponent<UILabel>().text = "-$" + Values.MoneyIfLose;
            SC.setCarValues(SC.CarOrder[raceIndex]);
        }

        GameObject labelGO = transform.FindChild("racingItmeLabel").gameObject;
        string distance = string.Empty;

        // If the place is none of the three, distance stays empty and the label shows just "m".
        Values.SetPlaceToRace(raceIndex);
        if (Values.PlaceToRace == (int)Values.placeIndex.usOne)
        {
            distance = "500";
        }
        else if (Values.PlaceToRace == (int)Values.placeIndex.usTwo)
        {
            distance = "1000";
        }
        else if (Values.PlaceToRace == (int)Values.placeIndex.usThree)
        {
            distance = "2000";
        }

        string tempdone = string.Empty;

        // A saved flag of 1 for this index puts a blue "Done!" line first.
        if (PlayerPrefs.GetInt("RacingItemDone" + raceIndex, 0) == 1)
        {
            tempdone = blue + "Done!" + end_color + "\n";
        }


        labelGO.GetComponent<UILabel>().text =
            tempdone +green + end_color+ orange  + distance  + "m"+ end_color + green + "\nHP:"+ end_color + orange + Values.hp + end_color + green + "\nTorque:" + end_color + orange + Values.torque + end_color + green + "\n" + end_color + orange + Values.drivingWheel.ToString() + end_color;

        // Marks the button red when the player's car has at least 50 HP more than Values.hp and
        // Values.hp is under 400. For example, a 320 HP car against 260 turns red, while against
        // 280 it does not.
        if (Values.car)
        {
            float HPToCheck = Values.car.GetComponent<Drivetrain>().maxPower - Values.hp;

            if (HPToCheck >= 50 && Values.hp < 400)
            {
                transform.GetComponent<UISprite>().enabled = true;
                transform.GetComponent<UISprite>().color = Color.red;
            }
            else
            {
                transform.GetComponent<UISprite>().enabled = false;
            }
        }
    }
}

/*
 * Sits on each row that GetRaceToJoin creates and keeps that row's Photon room name. When the row
 * is picked, it sets the race mode and target room in Values. It then joins if the room still has
 * a seat, or removes the row otherwise.
 */
using UnityEngine;

public class RaceData : MonoBehaviour
{

    public string RoomName;
    public int RaceMode;
    // Use this for initialization
    void Start()
    {

    }
    /// <summary>
    /// The mode number is part 2 of the underscore-split name.
    /// </summary>
    private int DecodeRaceMode(string ToSeperate)
    {
        string[] Seperated = ToSeperate.Split('_');
        return int.Parse(Seperated[2]);
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void SelectedFromList(GameObject input)
    {
        Values.raceMode = DecodeRaceMode(RoomName);
        Values.RoomNameToJoin = RoomName;
        print("selected room " + RoomName);

        if (Values.onLineRaceMenu.isRoomExistAndHavePlace(Values.RoomNameToJoin, Values.raceMode))
        {
            Values.mainController.onLineRaceMenu.JoinRacing();
        }
        else
        {
            Destroy(gameObject);
        }
    }
}

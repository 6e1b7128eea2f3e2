/*
 * Runs a two-car race from staging to results. StartRacing spawns or reuses the rival car, places
 * both cars on their lanes and resets the start lights. Update then runs a per-frame state machine
 * chosen by Values.raceMode: -2 is a race against the AI rival, and any other non-zero value is a
 * networked race. Lane and ready lamps light as the cars near the start line and report ready, a
 * four-second countdown ends on green, and StartRacing2 releases the cars. While the player
 * drives, the checks measure elapsed time, 0–100 and 100–200 km/h times, a 500-unit split and top
 * speed, and hideAfter then records bests, settles money or online counters and opens the finish
 * menu. Coordination runs through static flags on Values such as start, RaceStarted, carFinished
 * and WaitingForCar2; this class sets some of them and only ever clears others, such as
 * carFinished and car2Finished.
 */
using System.Collections;
using UnityEngine;

public class Racing : MonoBehaviour
{
    /// <summary>
    /// Lane start positions, overwritten on every SetToPosCarToRace call from the current venue's
    /// waypoint lists; pos1 goes to the player whenever the lane side is not 1.
    /// </summary>
    public Vector3 pos1;

    public Vector3 pos2;

    public float y1;

    public float y2;

    /// <summary>
    /// Sibling components fetched once in Start. They must sit on the same GameObject as this one,
    /// otherwise GetComponent returns null and the first later member access throws.
    /// </summary>
    private CreatTraffic CT;

    private MainController MC;

    /// <summary>
    /// Start-lamp materials indexed by LightOnOff: 0 to 3 are the lane lamps lit by the
    /// TreeControll methods, 4 to 6 the yellow countdown lamps and 7 the green lamp, so the array
    /// needs at least eight entries.
    /// </summary>
    public Material[] materials;

    public GameObject startLine;

    /// <summary>
    /// Seconds since both cars reported ready; the countdown steps at 1, 2, 3 and 4 seconds read
    /// it, and it returns to 0 at GO.
    /// </summary>
    public float timer;

    /// <summary>
    /// Seconds since GO, zeroed by resetValue inside StartRacing2 and advanced only while
    /// Values.RaceStarted is true; the other times are copies or slices of it.
    /// </summary>
    public float TimerOverAll;

    /// <summary>
    /// Player's time, copied from TimerOverAll every frame the player is still racing, so it stops
    /// at the value it had when the player finished.
    /// </summary>
    public float carTimerToFinish;

    /// <summary>
    /// Rival's time, copied from TimerOverAll each frame until Values.car2Finished becomes true.
    /// </summary>
    public float carTimer2ToFinish;

    /// <summary>
    /// Results in seconds; 0 means not measured, and RecordBest and PostTheBestOnline skip zeros.
    /// </summary>
    public float timeTo100;

    public float timeTo200;

    public float timeTo500;

    /// <summary>
    /// Latches set on the first frame the player passes 100 or 200 km/h; once set, the matching
    /// time stops changing. StartRacing2 clears them.
    /// </summary>
    public bool TimeIsMeasured100;

    public bool TimeIsMeasured200;

    public GameObject timerLabel;

    public GameObject FinishLabel;

    public GameObject[] startLines;

    public GameObject restartButton;

    public GameObject raceToPlace3;

    public Vector3 raceToPlace3Pos;

    public Vector3 raceToPlace3Rot;

    private SetText setText;

    private SetCar SC;

    private HSController HighScore;

    private TrafficControl traffficControl;

    /// <summary>
    /// One-shot guard for the finish-message block in CheckTimeMulti: resetValue arms it and the
    /// first handled message disarms it.
    /// </summary>
    public bool sendValue;

    /// <summary>
    /// Highest speed in km/h seen during the current race.
    /// </summary>
    public float maxSpeed1;

    private void Start()
    {
        CT = GetComponent<CreatTraffic>();
        MC = GetComponent<MainController>();
        SC = GetComponent<SetCar>();
        HighScore = GetComponent<HSController>();
        // MC has to be fetched before this line, because setText is reached through MC's
        // CarCharacteristicsMenu.
        setText = MC.CarCharacteristicsMenu.GetComponent<SetText>();
        traffficControl = GetComponent<TrafficControl>();
    }

    /// <summary>
    /// Mode -2 runs the race against the AI and any other non-zero mode the networked race. Mode 0
    /// does nothing here, because its lamps are driven by TreeControllFreeDrive through Invoke.
    /// </summary>
    private void Update()
    {
        if (Values.raceMode == -2)
        {
            CheckTime();
            TreeControll();
        }
        else if (Values.raceMode != 0)
        {
            TreeControllMulti();
            CheckTimeMulti();
        }
    }

    /// <summary>
    /// Releases the cars at the green lamp. It shows GO and sets controller state 3 on the rival in
    /// mode -2 and on the player in every mode. It sets up road-racing mode 4 or hides that UI
    /// otherwise, then clears all per-race results.
    /// </summary>
    public void StartRacing2()
    {
        Values.StringMessage = "GO!";
        MC.SetMessage(4f, Color.green, 45, true, 40);
        if (Values.raceMode == -2)
        {
            Values.car2.GetComponent<MouseCarController>().RaceStart = true;
            Values.car2.GetComponent<MouseCarController>().state = 3;
        }
        if (Values.raceMode == 4)
        {
            Values.car.GetComponent<MobileCarController>().isComp = Values.isFollowOneRow;
            Values.car.GetComponent<MobileCarController>().steering = 0f;
            Values.showSteeringWheel = true;
            traffficControl.startInstansiate = true;
            Values.mainController.ToRoadRacing.SetActive(true);
            SC.isFollowOneRowToggle.transform.gameObject.SetActive(true);
            Collider col = Values.car.GetComponent<Drivetrain>().col;
            Collider col2 = Values.car2.GetComponent<Drivetrain>().col;
            Physics.IgnoreCollision(col, col2);
            Axles axles = Values.car.GetComponent<Axles>();
            axles.frontAxle.sidewaysGripFactor = axles.frontAxle.forwardGripFactor;
            axles.rearAxle.sidewaysGripFactor = axles.rearAxle.forwardGripFactor;
            Values.car.GetComponent<Rigidbody>().angularDrag = 3f;
            SC.SetFollowOneRow();
        }
        else
        {
            Values.mainController.ToRoadRacing.SetActive(false);
            SC.isFollowOneRowToggle.transform.gameObject.SetActive(false);
            Values.isFollowOneRow = false;
            MC.CT.Pointer.gameObject.SetActive(false);
        }
        Values.car.GetComponent<MobileCarController>().state = 3;
        TimeIsMeasured100 = false;
        TimeIsMeasured200 = false;
        // resetValue also clears Values.start and Values.RaceStarted. That is why the countdown
        // sets RaceStarted to true only after calling this method; in the other order the race
        // clock would stay stopped.
        resetValue();
    }

    /// <summary>
    /// Zeroes every measured result and clears the shared race flags so the next race starts blank.
    /// It also rearms sendValue and clears isLastRaceRecorded so the one-shot result handling and
    /// the online race count can run again.
    /// </summary>
    public void resetValue()
    {
        maxSpeed1 = 0f;
        timeTo100 = 0f;
        timeTo200 = 0f;
        timeTo500 = 0f;
        TimerOverAll = 0f;
        carTimerToFinish = 0f;
        carTimer2ToFinish = 0f;
        Values.WaitingForCar2 = false;
        Values.carFinished = false;
        Values.car2Finished = false;
        Values.start = false;
        Values.RaceStarted = false;
        Values.isReceivedFinishValueMulti = false;
        Values.DestroyAllTrafficCars = false;
        Values.TimeMultiRaceCarFinish = 0f;
        Values.MultiRaceCar100km = 0f;
        Values.MultiRaceCar200km = 0f;
        Values.MultiRaceCar500km = 0f;
        Values.MultiRaceCarMaxSpeed = 0f;
        sendValue = true;
        Values.isLastRaceRecorded = false;
    }

    /// <summary>
    /// Moves the third venue to its stored position and rotation before showing it; hiding it
    /// leaves the transform as it is.
    /// </summary>
    public void loadRaceToPlace3(bool load)
    {
        if (load)
        {
            raceToPlace3.transform.position = raceToPlace3Pos;
            raceToPlace3.transform.eulerAngles = raceToPlace3Rot;
        }
        raceToPlace3.SetActive(load);
    }

    /// <summary>
    /// Prepares a race. It reuses Values.car2 if it exists and otherwise spawns a rival, whose
    /// prefab and sound index is i. It then picks the start line, places both cars and resets the
    /// lamps, and in mode -2 it sets up the AI controller.
    /// </summary>
    public void StartRacing(int i)
    {
        GameObject playerCar = Values.car;
        GameObject rivalCar = Values.car2;
        if (Values.car2 == null)
        {
            // choosedRacing -1 spawns the rival from the car-order entry stored for the current
            // car index, or entry 0 if none is stored. The rival is painted black on a new copy of
            // the player's body material, so the player's own material keeps its colour.
            if (Values.choosedRacing == -1)
            {
                int index = PlayerPrefs.GetInt("OIndex" + Values.CurrentCarIndex, 0);
                rivalCar = Instantiate(Resources.Load("car" + SC.CarOrder[index], typeof(GameObject)), Vector3.zero, Quaternion.Euler(Vector3.zero)) as GameObject;
                Values.car2 = rivalCar;
                Material carMaterial = playerCar.GetComponent<BrakeLights>().CarMaterial;
                Material material = new Material(carMaterial.shader);
                material.CopyPropertiesFromMaterial(carMaterial);
                material.color = Color.black;
                rivalCar.GetComponent<BrakeLights>().body.GetComponent<MeshRenderer>().material = material;
                SC.SetSounds(rivalCar, i);
                // Random.Range with int bounds excludes the upper bound, so the rival gets a wheel
                // set from 1 to 20.
                Values.wheelToSet = Random.Range(1, 21);
                SC.SetWheel(rivalCar);
                SC.setCarValues(-1, rivalCar);
                print(rivalCar.GetComponent<Drivetrain>().maxPower);
            }
            else
            {
                rivalCar = Instantiate(Resources.Load("car" + i, typeof(GameObject)), Vector3.zero, Quaternion.Euler(Vector3.zero)) as GameObject;
                Values.car2 = rivalCar;
                SC.SetSounds(rivalCar, i);
                Values.wheelToSet = Random.Range(1, 21);
                SC.SetWheel(rivalCar);
                SC.setCarValues(i, rivalCar);
            }
        }
        Values.car2 = rivalCar;
        if (Values.raceMode == -2)
        {
            rivalCar.GetComponent<CarDynamics>().SetController("mouse");
        }
        SC.CreateSkid(rivalCar);
        // Venue 3 reuses the start line at index 2, matching SetToPosCarToRace, which places cars
        // for venues 2 and 3 the same way.
        if (Values.PlaceToRace != 3)
        {
            startLine = startLines[Values.PlaceToRace];
        }
        else
        {
            startLine = startLines[2];
        }
        // Read after the rival has been assigned, so the car is never null here; the controller
        // itself can still be null if the prefab has no MouseCarController.
        MouseCarController mouseCarController = Values.car2.GetComponent<MouseCarController>();
        SetToPosCarToRace();
        CT.current_tar_index = 5;
        ResetLights();
        Drivetrain drivetrain = Values.car2.GetComponent<Drivetrain>();
        // A shift point of exactly 6500 RPM is replaced by maxRPM minus 100, or by a flat 7000
        // when maxPower is below 500. For example, maxRPM 8000 with maxPower 600 gives 7900, while
        // maxPower 450 gives 7000.
        if (drivetrain.shiftUpRPM == 6500f)
        {
            drivetrain.shiftUpRPM = drivetrain.maxRPM - 100f;
            if (drivetrain.maxPower < 500f)
            {
                drivetrain.shiftUpRPM = 7000f;
            }
        }
        timer = 0f;
        Values.RaceStarted = false;
        // Against the AI the rival goes to state 1 with zero velocity and no rigidbody
        // constraints, and the player's velocity is zeroed. The player uses axis input with
        // automatic gears in the editor and the mobile controller elsewhere.
        if (Values.raceMode == -2)
        {
            mouseCarController.random_velocity = 200;
            mouseCarController.current_tar_index = 0;
            mouseCarController.isRacingCar = true;
            mouseCarController.sign = 1;
            mouseCarController.TCS = false;
            mouseCarController.ESP = false;
            mouseCarController.TCSMinVelocity = 40f;
            mouseCarController.TCSThreshold = 40f;
            Values.car2.GetComponent<Rigidbody>().velocity = Vector3.zero;
            Values.car2.GetComponent<Rigidbody>().angularVelocity = Vector3.zero;
            Values.car2.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.None;
            Values.car.GetComponent<Rigidbody>().velocity = Vector3.zero;
            Values.car.GetComponent<Rigidbody>().angularVelocity = Vector3.zero;
            Values.car2.GetComponent<MouseCarController>().state = 1;
            if (Application.isEditor)
            {
                playerCar.transform.GetComponent<CarDynamics>().SetController("axis");
                playerCar.transform.GetComponent<Drivetrain>().automatic = true;
            }
            else
            {
                playerCar.transform.GetComponent<CarDynamics>().SetController("mobile");
            }
        }
    }

    /// <summary>
    /// Puts both cars on their lanes. leftRightPos 1 gives the player lane pos2 (currentRow 3) and
    /// the opponent lane pos1 (row 1). Otherwise the player takes pos1 (currentRow 2) and the
    /// opponent pos2 (row 2).
    /// </summary>
    public void SetToPosCarToRace()
    {
        GameObject playerCar = Values.car;
        MouseCarController mouseCarController = null;
        // Against the AI the lane side is random, 0 or 1, and is stored in Values.LeftRightPos.
        // Other modes take the stored side and make the rival kinematic.
        int leftRightPos = Random.Range(0, 2);
        if (Values.car2)
        {
            mouseCarController = Values.car2.GetComponent<MouseCarController>();
        }
        if (Values.raceMode != -2)
        {
            leftRightPos = Values.LeftRightPos;
            if (Values.car2)
            {
                Values.car2.GetComponent<Rigidbody>().isKinematic = true;
            }
        }
        else
        {
            print(leftRightPos);
            Values.LeftRightPos = leftRightPos;
        }
        // Each venue puts the cars on one waypoint of two lane lists and faces them toward a later
        // waypoint of the same list. CT.current_target and currentRow follow the player's lane,
        // and the rival's row feeds TreeControll. A PlaceToRace outside 0 to 3 moves nothing.
        if (Values.PlaceToRace == 0)
        {
            pos1 = CT.targets2_racing[3];
            pos2 = CT.targets3_racing[3];
            if (leftRightPos == 1)
            {
                playerCar.transform.position = pos2;
                playerCar.transform.LookAt(CT.targets3_racing[5]);
                if (Values.car2)
                {
                    Values.car2.transform.position = pos1;
                    Values.car2.transform.LookAt(CT.targets2_racing[5]);
                    if (mouseCarController)
                    {
                        mouseCarController.targets = CT.targets2_racing;
                        mouseCarController.row = 1;
                    }
                }
                CT.current_target = CT.targets3_racing;
                Values.car.GetComponent<MobileCarController>().currentRow = 3;
            }
            else
            {
                playerCar.transform.position = pos1;
                playerCar.transform.LookAt(CT.targets2_racing[5]);
                if (Values.car2)
                {
                    Values.car2.transform.position = pos2;
                    Values.car2.transform.LookAt(CT.targets3_racing[5]);
                    if (mouseCarController)
                    {
                        mouseCarController.targets = CT.targets3_racing;
                        mouseCarController.row = 2;
                    }
                }
                CT.current_target = CT.targets2_racing;
                Values.car.GetComponent<MobileCarController>().currentRow = 2;
            }
        }
        else if (Values.PlaceToRace == 1)
        {
            pos1 = CT.targets2_racing2[9];
            pos2 = CT.targets3_racing2[9];
            if (leftRightPos == 1)
            {
                playerCar.transform.position = pos2;
                // On track 1 the leftRightPos 1 branch faces index 11 and the other branch faces
                // 13, so the two start layouts aim at different waypoints.
                playerCar.transform.LookAt(CT.targets3_racing2[11]);
                if (Values.car2)
                {
                    Values.car2.transform.position = pos1;
                    Values.car2.transform.LookAt(CT.targets2_racing2[11]);
                    if (mouseCarController)
                    {
                        mouseCarController.targets = CT.targets2_racing2;
                        mouseCarController.row = 1;
                    }
                }
                CT.current_target = CT.targets3_racing2;
                Values.car.GetComponent<MobileCarController>().currentRow = 3;
            }
            else
            {
                playerCar.transform.position = pos1;
                playerCar.transform.LookAt(CT.targets2_racing2[13]);
                if (Values.car2)
                {
                    Values.car2.transform.position = pos2;
                    Values.car2.transform.LookAt(CT.targets3_racing2[13]);
                    if (mouseCarController)
                    {
                        mouseCarController.targets = CT.targets3_racing2;
                        mouseCarController.row = 2;
                    }
                }
                CT.current_target = CT.targets2_racing2;
                Values.car.GetComponent<MobileCarController>().currentRow = 2;
            }
        }
        else if (Values.PlaceToRace == 2 || Values.PlaceToRace == 3)
        {
            // For venues 2 and 3, pos1 comes from targetsMiddle3 and pos2 from targetsMiddle2,
            // with both cars on index 1 facing index 2.
            pos1 = CT.targetsMiddle3[1];
            pos2 = CT.targetsMiddle2[1];
            if (leftRightPos == 1)
            {
                playerCar.transform.position = pos2;
                playerCar.transform.LookAt(CT.targetsMiddle2[2]);
                if (Values.car2)
                {
                    Values.car2.transform.position = pos1;
                    Values.car2.transform.LookAt(CT.targetsMiddle3[2]);
                    if (mouseCarController)
                    {
                        mouseCarController.targets = CT.targetsMiddle3;
                        mouseCarController.row = 1;
                    }
                }
                CT.current_target = CT.targetsMiddle2;
                Values.car.GetComponent<MobileCarController>().currentRow = 3;
            }
            else
            {
                playerCar.transform.position = pos1;
                playerCar.transform.LookAt(CT.targetsMiddle3[2]);
                if (Values.car2)
                {
                    Values.car2.transform.position = pos2;
                    Values.car2.transform.LookAt(CT.targetsMiddle2[2]);
                    if (mouseCarController)
                    {
                        mouseCarController.targets = CT.targetsMiddle2;
                        mouseCarController.row = 2;
                    }
                }
                CT.current_target = CT.targetsMiddle3;
                Values.car.GetComponent<MobileCarController>().currentRow = 2;
            }
        }
    }

    /// <summary>
    /// Per-frame logic for the race against the AI. It runs while menu 10 is open or while waiting
    /// for the rival to finish, and handles the countdown, then the player's finish, then the
    /// player's measurements.
    /// </summary>
    private void CheckTime()
    {
        if (Values.menuIndex == 10 || Values.WaitingForCar2)
        {
            if (Values.start)
            {
                timer += Time.deltaTime;
                // The steps are checked in order each frame, so later ones undo earlier ones. At
                // timer 2.5 the 1-second step lights lamp 4, then the 2-second step lights lamp 5
                // and turns lamp 4 off, leaving only lamp 5 lit.
                if (timer > 1f)
                {
                    Values.car2.GetComponent<MouseCarController>().ready = false;
                    Values.car.GetComponent<MobileCarController>().ready = false;
                    LightOnOff(4, 1);
                }
                if (timer > 2f)
                {
                    LightOnOff(5, 1);
                    LightOnOff(4, 0);
                }
                if (timer > 3f)
                {
                    LightOnOff(6, 1);
                    LightOnOff(5, 0);
                }
                // At 4 seconds the green lamp replaces the yellow and lane lamps, and the player's
                // rigidbody constraints are released. timer and start are cleared so the countdown
                // does not repeat.
                if (timer > 4f)
                {
                    StartRacing2();
                    LightOnOff(7, 1);
                    LightOnOff(6, 0);
                    LightOnOff(0, 0);
                    LightOnOff(1, 0);
                    LightOnOff(2, 0);
                    LightOnOff(3, 0);
                    timer = 0f;
                    Values.start = false;
                    Values.RaceStarted = true;
                    Values.car.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.None;
                }
            }
            else if (Values.car.GetComponent<MobileCarController>().ready && Values.car2.GetComponent<MouseCarController>().ready)
            {
                Values.start = true;
                Values.StringMessage = "Start on GREEN Light!";
                MC.SetMessage(5f, Color.green, 40, true, 80);
            }
            // When the player finishes, any unmeasured split becomes 0 and results are shown at
            // once. If the rival has not finished yet, WaitingForCar2 is set, and UpdateMoney
            // treats that as a win because the player got there first; otherwise upgrade
            // suggestions are shown.
            if (Values.carFinished)
            {
                if (!TimeIsMeasured100)
                {
                    timeTo100 = 0f;
                }
                if (!TimeIsMeasured200)
                {
                    timeTo200 = 0f;
                }
                StartCoroutine(hideAfter(0f, false));
                Values.carFinished = false;
                if (!Values.car2Finished)
                {
                    Values.WaitingForCar2 = true;
                }
                else
                {
                    showSuggestions();
                }
                UpdateMoney(Values.WaitingForCar2);
            }
            if (Values.RaceStarted)
            {
                TimerOverAll += Time.deltaTime;
            }
            // Measurements run only while the player is still racing. velo is scaled by 3.6, the
            // m/s to km/h factor, so a velo of 27.8 reads as about 100 km/h.
            if (!Values.carFinished && !Values.WaitingForCar2)
            {
                carTimerToFinish = TimerOverAll;
                float speed = Values.car.GetComponent<Drivetrain>().velo * 3.6f;
                // timeTo100 keeps the latest elapsed time while the player is below 100 km/h, and
                // the first frame at or above 100 latches it. So a car crossing 100 during the
                // frame at 4.2 s keeps the previous frame's time, just under 4.2 s.
                if (!TimeIsMeasured100)
                {
                    if (speed < 100f)
                    {
                        timeTo100 = TimerOverAll;
                    }
                    else
                    {
                        TimeIsMeasured100 = true;
                    }
                }
                // timeTo200 sums frame times spent strictly between 100 and 200 km/h. It restarts
                // from 0 if speed drops below 100 and latches once speed is above 200; a speed of
                // exactly 100 or 200 leaves it unchanged.
                if (!TimeIsMeasured200)
                {
                    if (speed < 200f && speed > 100f)
                    {
                        timeTo200 += Time.deltaTime;
                    }
                    else
                    {
                        if (speed > 200f)
                        {
                            TimeIsMeasured200 = true;
                        }
                        if (speed < 100f)
                        {
                            timeTo200 = 0f;
                        }
                    }
                }
                // timeTo500 holds the last elapsed time at which the car was within 500 units, in
                // a straight line, of the start line, so it stops changing once the car is farther
                // away.
                if (Vector3.Distance(Values.car.transform.position, startLine.transform.position) < 500f)
                {
                    timeTo500 = TimerOverAll;
                }
                if (speed > maxSpeed1)
                {
                    maxSpeed1 = speed;
                }
            }
            // When the rival crosses after the player, the result panel is shown again with the
            // rival's final time. Both flags are then cleared so this runs only once.
            if (Values.WaitingForCar2 && Values.car2Finished)
            {
                FinishLabel.GetComponent<SetText>().ShowResult(carTimerToFinish, carTimer2ToFinish, timeTo100, timeTo500, maxSpeed1, false, timeTo200);
                Values.car2Finished = false;
                Values.WaitingForCar2 = false;
            }
            // Tracks the clock until the rival finishes, then keeps that frame's value.
            if (!Values.car2Finished)
            {
                carTimer2ToFinish = TimerOverAll;
            }
        }
    }

    /// <summary>
    /// Networked counterpart of CheckTime. The remote car's readiness comes from
    /// Values.isReadyMultRaceCar2, and the clock stops at the player's finish. The first block
    /// handles a received finish message in menu 20 once per race, because of sendValue.
    /// </summary>
    private void CheckTimeMulti()
    {
        if (Values.menuIndex == 20 && Values.isReceivedFinishValueMulti && sendValue)
        {
            Values.isReceivedFinishValueMulti = false;
            Values.DestroyAllTrafficCars = true;
            // A zero TimeMultiRaceCarFinish skips the results screen here; CountRace counts that
            // same zero as a win.
            if (Values.TimeMultiRaceCarFinish != 0f)
            {
                StartCoroutine(hideAfter(0.1f, false));
            }
            sendValue = false;
        }
        if (Values.menuIndex == 10)
        {
            if (Values.start)
            {
                timer += Time.deltaTime;
                if (timer > 1f)
                {
                    Values.isReadyMultRaceCar2 = false;
                    Values.car.GetComponent<MobileCarController>().ready = false;
                    LightOnOff(4, 1);
                }
                if (timer > 2f)
                {
                    LightOnOff(5, 1);
                    LightOnOff(4, 0);
                }
                if (timer > 3f)
                {
                    LightOnOff(6, 1);
                    LightOnOff(5, 0);
                }
                if (timer > 4f)
                {
                    StartRacing2();
                    LightOnOff(7, 1);
                    LightOnOff(6, 0);
                    LightOnOff(0, 0);
                    LightOnOff(1, 0);
                    LightOnOff(2, 0);
                    LightOnOff(3, 0);
                    timer = 0f;
                    Values.start = false;
                    Values.RaceStarted = true;
                    Values.car.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.None;
                }
            }
            else if (Values.car.GetComponent<MobileCarController>().ready && Values.isReadyMultRaceCar2)
            {
                Values.start = true;
                Values.StringMessage = "Start on GREEN Light!";
                MC.SetMessage(5f, Color.green, 40, true, 80);
            }
            // Unlike CheckTime, the clock stops at the player's finish, so TimerOverAll ends as
            // the player's own time.
            if (Values.RaceStarted && !Values.carFinished)
            {
                TimerOverAll += Time.deltaTime;
            }
            // Only the 100–200 time is zeroed if unmeasured. hideAfter sends and shows the results
            // at once and opens the finish menu after one second.
            if (Values.carFinished)
            {
                if (!TimeIsMeasured200)
                {
                    timeTo200 = 0f;
                }
                StartCoroutine(hideAfter(1f, false));
                Values.carFinished = false;
            }
            // carFinished has just been cleared above, so this block also runs on the finish frame
            // and takes one last sample.
            if (!Values.carFinished)
            {
                carTimerToFinish = TimerOverAll;
                float speed = Values.car.GetComponent<Drivetrain>().velo * 3.6f;
                if (!TimeIsMeasured100)
                {
                    if (speed < 100f)
                    {
                        timeTo100 = TimerOverAll;
                    }
                    else
                    {
                        TimeIsMeasured100 = true;
                    }
                }
                if (!TimeIsMeasured200)
                {
                    if (speed < 200f && speed > 100f)
                    {
                        timeTo200 += Time.deltaTime;
                    }
                    else
                    {
                        if (speed > 200f)
                        {
                            TimeIsMeasured200 = true;
                        }
                        if (speed < 100f)
                        {
                            timeTo200 = 0f;
                        }
                    }
                }
                if (Vector3.Distance(Values.car.transform.position, startLine.transform.position) < 500f)
                {
                    timeTo500 = TimerOverAll;
                }
                if (speed > maxSpeed1)
                {
                    maxSpeed1 = speed;
                }
            }
        }
    }

    /// <summary>
    /// Lights the lane lamps in the race against the AI. A car in state 2 within 8 units of the
    /// start line lights the near lamp of its lane, 0 or 1, and a ready car lights the second lamp,
    /// 2 or 3. A rival on row 1 owns lamps 0 and 2 and the player owns 1 and 3; on any other row
    /// the pairs swap. Lamps are only switched on here, while the countdown and ResetLights switch
    /// them off.
    /// </summary>
    private void TreeControll()
    {
        if (Values.car2)
        {
            int state = Values.car2.GetComponent<MouseCarController>().state;
            bool ready = Values.car2.GetComponent<MouseCarController>().ready;
            if (state == 2)
            {
                float distance = Vector3.Distance(Values.car2.transform.position, startLine.transform.position);
                if (distance < 8f)
                {
                    if (Values.car2.GetComponent<MouseCarController>().row == 1)
                    {
                        LightOnOff(0, 1);
                    }
                    else
                    {
                        LightOnOff(1, 1);
                    }
                }
            }
            if (ready)
            {
                if (Values.car2.GetComponent<MouseCarController>().row == 1)
                {
                    LightOnOff(2, 1);
                }
                else
                {
                    LightOnOff(3, 1);
                }
            }
            state = Values.car.GetComponent<MobileCarController>().state;
            ready = Values.car.GetComponent<MobileCarController>().ready;
            if (state == 2)
            {
                float distance = Vector3.Distance(Values.car.transform.position, startLine.transform.position);
                if (distance < 8f)
                {
                    if (Values.car2.GetComponent<MouseCarController>().row == 1)
                    {
                        LightOnOff(1, 1);
                    }
                    else
                    {
                        LightOnOff(0, 1);
                    }
                }
            }
            if (ready)
            {
                if (Values.car2.GetComponent<MouseCarController>().row == 1)
                {
                    LightOnOff(3, 1);
                }
                else
                {
                    LightOnOff(2, 1);
                }
            }
        }
    }

    /// <summary>
    /// Same lamp rules as TreeControll, but the remote car counts in state 1 from
    /// Values.stateOfMultiRaceCar2, and the pairs follow Values.LeftRightPos. A non-zero side gives
    /// the remote car lamps 0 and 2 and zero gives it 1 and 3, matching SetToPosCarToRace, where
    /// side 1 puts the rival on row 1.
    /// </summary>
    private void TreeControllMulti()
    {
        if (Values.car2)
        {
            if (Values.stateOfMultiRaceCar2 == 1)
            {
                float distance = Vector3.Distance(Values.car2.transform.position, startLine.transform.position);
                if (distance < 8f)
                {
                    if (Values.LeftRightPos != 0)
                    {
                        LightOnOff(0, 1);
                    }
                    else
                    {
                        LightOnOff(1, 1);
                    }
                }
            }
            if (Values.isReadyMultRaceCar2)
            {
                if (Values.LeftRightPos != 0)
                {
                    LightOnOff(2, 1);
                }
                else
                {
                    LightOnOff(3, 1);
                }
            }
            if (Values.car.GetComponent<MobileCarController>().state == 2)
            {
                float distance = Vector3.Distance(Values.car.transform.position, startLine.transform.position);
                if (distance < 8f)
                {
                    if (Values.LeftRightPos != 0)
                    {
                        LightOnOff(1, 1);
                    }
                    else
                    {
                        LightOnOff(0, 1);
                    }
                }
            }
            if (Values.car.GetComponent<MobileCarController>().ready)
            {
                if (Values.LeftRightPos != 0)
                {
                    LightOnOff(3, 1);
                }
                else
                {
                    LightOnOff(2, 1);
                }
            }
        }
    }

    /// <summary>
    /// A win adds MoneyIfWin, stores RacingItemDone for the chosen race and hides the restart
    /// button; a loss subtracts MoneyIfLose and shows the restart button.
    /// </summary>
    public void UpdateMoney(bool isWin)
    {
        if (isWin)
        {
            Values.UpdateMoney(Values.MoneyIfWin);
            PlayerPrefs.SetInt("RacingItemDone" + Values.choosedRacing, 1);
            restartButton.SetActive(false);
        }
        else
        {
            Values.UpdateMoney(-Values.MoneyIfLose);
            restartButton.SetActive(true);
        }
    }

    /// <summary>
    /// Builds a message of upgrades that are not set and shows it for 12 seconds after a loss. With
    /// none set it reads "Tune Your Car (Turbo, Gearbox, Tires, Exhaust, Chip Tuning or..." with
    /// "Buy new Engine)" on a second line.
    /// </summary>
    private void showSuggestions()
    {
        // needsComma puts a separator only between entries, never before the first one.
        bool needsComma = false;
        string text = "Tune Your Car (";
        // Turbo entry: item 16 set without 17 suggests Set Twin Turbo, neither set suggests Turbo,
        // and item 17 set adds nothing.
        if (!setText.IsSetItem(16) || !setText.IsSetItem(17))
        {
            if (setText.IsSetItem(16))
            {
                text += "Set Twin Turbo";
                needsComma = true;
            }
            else if (!setText.IsSetItem(17))
            {
                text += "Turbo";
                needsComma = true;
            }
        }
        if (!setText.IsSetItem(13) && !setText.IsSetItem(14) && !setText.IsSetItem(15))
        {
            if (needsComma)
            {
                text += ", ";
                needsComma = false;
            }
            text += "Gearbox";
            needsComma = true;
        }
        if (!setText.IsSetItem(21) && !setText.IsSetItem(22) && !setText.IsSetItem(23))
        {
            if (needsComma)
            {
                text += ", ";
                needsComma = false;
            }
            text += "Tires";
            needsComma = true;
        }
        if (!setText.IsSetItem(24))
        {
            if (needsComma)
            {
                text += ", ";
                needsComma = false;
            }
            text += "Exhaust";
            needsComma = true;
        }
        if (!setText.IsSetItem(25))
        {
            if (needsComma)
            {
                text += ", ";
                needsComma = false;
            }
            text += "Chip Tuning";
        }
        text += " or...\n      Buy new Engine)";
        Values.StringMessage = text;
        MC.SetMessage(12f, Color.white, 28, true, 100);
    }

    /// <summary>
    /// Colours a lamp material and passes i to its _Intensity property. When i is non-zero, lamp 7
    /// turns green and the others yellow; when i is 0, any lamp turns gray. Values other than 0 and
    /// 1 keep the lit colour and reach the shader unchanged.
    /// </summary>
    public void LightOnOff(int index, int i)
    {
        Material material = materials[index];
        if (index == 7)
        {
            material.color = Color.green;
        }
        else
        {
            material.color = Color.yellow;
        }
        if (i == 0)
        {
            material.color = Color.gray;
        }
        material.SetFloat("_Intensity", i);
    }

    /// <summary>
    /// Shows results at once and opens the finish menu after delay seconds. Against the AI it saves
    /// personal bests first. In networked races it sends the results as one '?'-separated string,
    /// saves bests, counts the race and fills the result panel at GObj[2].
    /// </summary>
    private IEnumerator hideAfter(float delay, bool isUpdate)
    {
        if (Values.raceMode == -2)
        {
            RecordBest();
            FinishLabel.GetComponent<SetText>().ShowResult(carTimerToFinish, carTimer2ToFinish, timeTo100, timeTo500, maxSpeed1, isUpdate, timeTo200);
        }
        else
        {
            // Fields in order: finish time, timeTo100, timeTo200, timeTo500, maxSpeed1 and
            // timeTo200 again. Each float is converted with default formatting, which follows the
            // current culture's decimal separator.
            string strValue = carTimerToFinish + "?" + timeTo100 + "?" + timeTo200 + "?" + timeTo500 + "?" + maxSpeed1 + "?" + timeTo200;
            GetComponent<MultiPlayer>().sendValueStr(0, strValue, Values.PlayerName);
            PostTheBestOnline();
            CountRace();
            Values.mainController.GObj[2].GetComponent<SetText>().ShowResult(carTimerToFinish, carTimer2ToFinish, timeTo100, timeTo500, maxSpeed1, isUpdate, timeTo200);
        }
        yield return new WaitForSeconds(delay);
        MC.FinishMenu();
    }

    /// <summary>
    /// Saves each result that beats the stored best and copies it to the matching Values.toPost
    /// field.
    /// </summary>
    public void PostTheBestOnline()
    {
        // Times improve downward and speed upward, and with >= or <= a tie also rewrites. The
        // HasKey test is needed because GetFloat returns 0 for a missing key and no positive time
        // is at or below 0, so without it a first time would never be saved.
        if (timeTo100 != 0f && (PlayerPrefs.GetFloat("best0_100") >= timeTo100 || !PlayerPrefs.HasKey("best0_100")))
        {
            PlayerPrefs.SetFloat("best0_100", timeTo100);
            Values.toPostTime100 = timeTo100;
        }
        // The 100–200 best also needs more than 3 seconds, so a 2.5-second run is not stored even
        // if it beats the record.
        if (timeTo200 != 0f && (PlayerPrefs.GetFloat("best100_200") >= timeTo200 || !PlayerPrefs.HasKey("best100_200")) && timeTo200 > 3f)
        {
            PlayerPrefs.SetFloat("best100_200", timeTo200);
            Values.toPostTime200 = timeTo200;
        }
        if (timeTo500 != 0f && (PlayerPrefs.GetFloat("best500m") >= timeTo500 || !PlayerPrefs.HasKey("best500m")))
        {
            PlayerPrefs.SetFloat("best500m", timeTo500);
            Values.toPostTime500 = timeTo500;
        }
        if (maxSpeed1 != 0f && (PlayerPrefs.GetFloat("bestSpeed") <= maxSpeed1 || !PlayerPrefs.HasKey("bestSpeed")))
        {
            PlayerPrefs.SetFloat("bestSpeed", maxSpeed1);
            Values.toPostMaxSpeed = maxSpeed1;
        }
    }

    /// <summary>
    /// Used after races against the AI; it applies the same four comparisons and toPost updates as
    /// PostTheBestOnline.
    /// </summary>
    public void RecordBest()
    {
        if (timeTo100 != 0f && (PlayerPrefs.GetFloat("best0_100") >= timeTo100 || !PlayerPrefs.HasKey("best0_100")))
        {
            PlayerPrefs.SetFloat("best0_100", timeTo100);
            Values.toPostTime100 = timeTo100;
        }
        if (timeTo200 != 0f && (PlayerPrefs.GetFloat("best100_200") >= timeTo200 || !PlayerPrefs.HasKey("best100_200")) && timeTo200 > 3f)
        {
            PlayerPrefs.SetFloat("best100_200", timeTo200);
            Values.toPostTime200 = timeTo200;
        }
        if (timeTo500 != 0f && (PlayerPrefs.GetFloat("best500m") >= timeTo500 || !PlayerPrefs.HasKey("best500m")))
        {
            PlayerPrefs.SetFloat("best500m", timeTo500);
            Values.toPostTime500 = timeTo500;
        }
        if (maxSpeed1 != 0f && (PlayerPrefs.GetFloat("bestSpeed") <= maxSpeed1 || !PlayerPrefs.HasKey("bestSpeed")))
        {
            PlayerPrefs.SetFloat("bestSpeed", maxSpeed1);
            Values.toPostMaxSpeed = maxSpeed1;
        }
    }

    private void OnApplicationQuit()
    {
    }

    /// <summary>
    /// Runs once per race, guarded by isLastRaceRecorded, which resetValue clears. It counts the
    /// race, books a win with MoneyIfWin when TimeMultiRaceCarFinish is 0 and a loss with
    /// MoneyIfLose otherwise, and saves the three counters to PlayerPrefs.
    /// </summary>
    private void CountRace()
    {
        if (!Values.isLastRaceRecorded)
        {
            Values.isLastRaceRecorded = true;
            Values.OnlineRaceCount++;
            if (Values.TimeMultiRaceCarFinish == 0f)
            {
                Values.OnlineRaceWin++;
                Values.UpdateMoney(Values.MoneyIfWin);
            }
            else
            {
                Values.OnlineRaceLose++;
                Values.UpdateMoney(-Values.MoneyIfLose);
            }
            PlayerPrefs.SetInt("OnlineRaceWin", Values.OnlineRaceWin);
            PlayerPrefs.SetInt("OnlineRaceCount", Values.OnlineRaceCount);
            PlayerPrefs.SetInt("OnlineRaceLose", Values.OnlineRaceLose);
        }
    }

    /// <summary>
    /// Plays the lamp sequence in free drive. All lane lamps come on, lamp 4 follows after 3
    /// seconds, then lamps 5, 6 and green 7 one second apart; the lane lamps clear at green and
    /// everything resets 3 seconds later. Each step is scheduled by Invoke with its method name as
    /// a string, so renaming a step breaks the chain. Each step also checks raceMode 0, so leaving
    /// free drive stops the sequence.
    /// </summary>
    public void TreeControllFreeDrive()
    {
        if (Values.raceMode == 0)
        {
            LightOnOff(0, 1);
            LightOnOff(1, 1);
            LightOnOff(2, 1);
            LightOnOff(3, 1);
            LightOnOff(1, 1);
            LightOnOff(0, 1);
            LightOnOff(3, 1);
            LightOnOff(2, 1);
            Invoke("firstState", 3f);
        }
    }

    private void firstState()
    {
        if (Values.raceMode == 0)
        {
            LightOnOff(4, 1);
            Invoke("SecondState", 1f);
        }
    }

    private void SecondState()
    {
        if (Values.raceMode == 0)
        {
            LightOnOff(5, 1);
            LightOnOff(4, 0);
            Invoke("ThridState", 1f);
        }
    }

    private void ThridState()
    {
        if (Values.raceMode == 0)
        {
            LightOnOff(6, 1);
            LightOnOff(5, 0);
            Invoke("FourthState", 1f);
        }
    }

    private void FourthState()
    {
        if (Values.raceMode == 0)
        {
            LightOnOff(7, 1);
            LightOnOff(6, 0);
            LightOnOff(0, 0);
            LightOnOff(1, 0);
            LightOnOff(2, 0);
            LightOnOff(3, 0);
            Invoke("LastState", 3f);
        }
    }

    private void LastState()
    {
        if (Values.raceMode == 0)
        {
            // Final step: lamps go back to white with no intensity, and the sequence flag is
            // cleared.
            ResetLights();
            Values.isStartedTreeStates = false;
        }
    }

    public void RestartMultiRacing()
    {
        MC.multiPlayer.LoadMultiRace();
    }

    /// <summary>
    /// Switches every lamp off through LightOnOff, which leaves it gray with _Intensity 0, then
    /// overrides the colour to white, so a reset lamp is white but unlit.
    /// </summary>
    public void ResetLights()
    {
        int index = 0;
        foreach (Material material in materials)
        {
            LightOnOff(index, 0);
            index++;
            material.color = Color.white;
        }
    }
}

/*
 * Keeps a Photon-networked car in step across players and applies the car setup and race messages
 * that other players send. The owning instance writes its pose, steering, wheel spin, skid flags,
 * velocity, horn/light state and engine rpm on each serialization call. Remote instances read
 * these values in the same order, and Update eases their transform and wheels toward them. The
 * first packet a remote copy reads turns it into a network-driven car. The two RPCs carry race
 * state, invitations, chat and '?'-separated setup strings, which the sepertae methods parse field
 * by field into components and the static Values store.
 */
using System.Text.RegularExpressions;
using UnityEngine;
using CoupledWheelDrive;

public class MultiPlayerPosControl : Photon.MonoBehaviour {





    /// <summary>
    /// Last pose received from the owner; Update moves the remote copy toward it rather than
    /// jumping there.
    /// </summary>
    private Vector3 correctPlayerPos;
    private Quaternion correctPlayerRot;
    /// <summary>
    /// Filled only when a received packet is long enough to carry it.
    /// </summary>
    public float RPM;
    public float steering;
    public bool start;
    public bool start2;


    /// <summary>
    /// Wheel rotations received from the owner; Update eases the local wheels toward them each
    /// frame.
    /// </summary>
    public float rotFR;
    public float rotFL;
    public float rotRR;
    public float rotRL;
    public bool isReadyInterior;

    /// <summary>
    /// Skid flags from the owner, copied unchanged onto the matching wheels in Update.
    /// </summary>
    public bool isSkidCarFR;
    public bool isSkidCarFL;
    public bool isSkidCarRR;
    public bool isSkidCarRL;



    Drivetrain dr;

    public MobileCarController MB;
    Axles axles;
    ChatControll chatControll;
    Rigidbody rigidBody;
  
    /// <summary>
    /// Time.time of the last packet read; Update measures elapsed time from here to extrapolate
    /// position.
    /// </summary>
    public float updateTime;
    /// <summary>
    /// The owner's rigidbody velocity from the last packet, used for extrapolation, the smoothing
    /// factor and the braking check.
    /// </summary>
    public Vector3 currentVelocity;
    public int HornOrHeadLights;

    public GameObject label;
    public string playerName;
    public int PlayerId;

    /// <summary>
    /// Velocity sampled at the previous checkVelo call, one second earlier.
    /// </summary>
    Vector3 oldVelo;
    public bool isBraking;

    public bool isWheelSet;

    private float d;
    public bool isClose;
    public int OtherPlayerId;

    /// <summary>
    /// On remote copies, when raceMode is not negative, builds a car id from every digit in the
    /// object name, so "Car12(Clone)" gives "12" and then 12. A name with no digits makes int.Parse
    /// throw.
    /// </summary>
    private void Awake() {
       
        isReadyInterior = false;
        if(!photonView.isMine && Values.raceMode >= 0) {
            string carId = Regex.Replace(gameObject.name, "[^0-9]", string.Empty);
            int id = int.Parse(carId);

            Camera.main.GetComponent<SetCar>().SetSounds(gameObject, id);
        }
    }

    /// <summary>
    /// Caches the sibling components, and is called again from checkVelo and the read path whenever
    /// MB is still missing.
    /// </summary>
    void setReferences() {
        dr = GetComponent<Drivetrain>();
        MB = GetComponent<MobileCarController>();
        axles = GetComponent<Axles>();
        rigidBody = GetComponent<Rigidbody>();
        chatControll = Camera.main.GetComponent<ChatControll>();
    }

    private void Start()
    {
            setReferences();

        // First call after one second, then once per second.
        InvokeRepeating("checkVelo", 1, 1);

    }

    /// <summary>
    /// Flags braking when speed fell since the last sample, so 20 then 15 m/s sets it and equal
    /// speeds clear it. It also retries the component lookup until MB is found.
    /// </summary>
    void checkVelo() {
        if (oldVelo.magnitude > currentVelocity.magnitude) {
            isBraking = true;
        } else {
            isBraking = false;
        }

        oldVelo = currentVelocity;

        if(!MB) {
            setReferences();
        }
    }

    private void Update()
    {
        
        // Runs only on remote copies that have read at least one packet, because start is set in
        // the read branch.
        if (!photonView.isMine && start)
        {
            if (Values.isLerpPos) {


                if (MB)
                {
                    MB.HornOrHeadLights = HornOrHeadLights;
                }


                if (axles != null)
                {
                    // Each frame closes a deltaTime*koff share of the gap: at 60 fps with koff 4
                    // that is about 0.067, so roughly 6.7% per frame.
                    axles.frontAxle.rightWheel.rotation = Mathf.Lerp(axles.frontAxle.rightWheel.rotation, rotFR, Time.deltaTime * koff);
                    axles.frontAxle.leftWheel.rotation = Mathf.Lerp(axles.frontAxle.leftWheel.rotation, rotFL, Time.deltaTime * koff);
                    axles.rearAxle.rightWheel.rotation = Mathf.Lerp(axles.rearAxle.rightWheel.rotation, rotRR, Time.deltaTime * koff);
                    axles.rearAxle.leftWheel.rotation = Mathf.Lerp(axles.rearAxle.leftWheel.rotation, rotRL, Time.deltaTime * koff);

                    // SET SKIDS
                    axles.frontAxle.rightWheel.isSkidmarkOnline = isSkidCarFR;
                    axles.frontAxle.leftWheel.isSkidmarkOnline = isSkidCarFL;
                    axles.rearAxle.rightWheel.isSkidmarkOnline = isSkidCarRR;
                    axles.rearAxle.leftWheel.isSkidmarkOnline = isSkidCarRL;
                  
                }

                // The factor grows with speed, so fast cars track more tightly: 30 m/s with koff 4
                // gives 5 + 30*4/100 = 6.2.
                float smootherKoff = 5 + currentVelocity.magnitude * koff / 100;
                float distance = Vector3.Distance(transform.position, correctPlayerPos);

                // At 20 units or more the copy snaps to the received position instead of sliding.
                if (distance < 20) {

                    if (Values.raceMode != 0) {

                        // Projects ahead by the time since the packet: velocity (10,0,0), 0.1 s
                        // elapsed and koff2 1 give a target 1 unit past the received point.
                        Vector3 futurePos = correctPlayerPos + currentVelocity * (Time.time - updateTime) * koff2;

                        transform.position = Vector3.Lerp(transform.position, futurePos, Time.deltaTime * smootherKoff);


                    } else {

                        // With raceMode 0 there is no extrapolation, and the factor drops by one,
                        // for example from 6.2 to 5.2; rotation below uses that lowered value too.
                        smootherKoff--;

                        transform.position = Vector3.Lerp(transform.position, correctPlayerPos, Time.deltaTime * smootherKoff);
                    }

                    transform.rotation = Quaternion.Lerp(transform.rotation, correctPlayerRot, Time.deltaTime * smootherKoff);

                } else {
                    // The snap sets position only; rotation is left as it is for this frame.
                    transform.position = correctPlayerPos;
                }
            }
        }
        
       
    }

    /// <summary>
    /// Tuning gains: koff scales wheel and pose smoothing, and koff2 scales how far ahead position
    /// is extrapolated.
    /// </summary>
    public float koff = 4;
    public float koff2 = 1;
    /// <summary>
    /// Write and read order must match item for item. The owner sends pose first and, if it has MB,
    /// 12 more values. The reader reads the extra values only if its own MB exists.
    /// </summary>
    void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {

        if (stream.isWriting)
        {

            stream.SendNext(transform.position);
            stream.SendNext(transform.rotation);

            // Without a controller, only the pose is sent.
            if (MB)
            {
                stream.SendNext(MB.steering);

                stream.SendNext(axles.frontAxle.rightWheel.rotation);
                stream.SendNext(axles.frontAxle.leftWheel.rotation);
                stream.SendNext(axles.rearAxle.rightWheel.rotation);
                stream.SendNext(axles.rearAxle.leftWheel.rotation);

                // SEND SKIDS VALUES
                stream.SendNext(axles.frontAxle.rightWheel.isSkidmarkOnline);
                stream.SendNext(axles.frontAxle.leftWheel.isSkidmarkOnline);
                stream.SendNext(axles.rearAxle.rightWheel.isSkidmarkOnline);
                stream.SendNext(axles.rearAxle.leftWheel.isSkidmarkOnline);

              
                
                // Receivers use this velocity for extrapolation and for the braking check.
                stream.SendNext(rigidBody.velocity);
                stream.SendNext(MB.HornOrHeadLights);
                stream.SendNext(dr.rpm);
            }

        }
        else
        {
            if (Application.isEditor) {
                print(gameObject.name + "  reading...");
            }
            // A packet can arrive before Start, so references are fetched here if still absent.
            if (MB == null) {
                setReferences();
            }



            if (MB != null) {

                // onLineCar false marks the first packet, so this setup runs once per remote car.
                if (MB.onLineCar == false) {
                    Values.car2 = gameObject;
                    print(Values.car2 + ": car2 is set");
                    MB.onLineCar = true;

                    // Local input is switched off and steering is smoothed with 0.3 s press and
                    // release times.
                    MB.Enabled = false;
                    MB.smoothInput = true;
                    MB.steerTime = 0.3f;
                    MB.steerReleaseTime = 0.3f;

                    dr.onLineCar = true;

                    Values.addOnlinePlayer(gameObject);

                    // In race modes other than 0 the body is kinematic and only Update moves it;
                    // in mode 0 physics stays active.
                    if (Values.raceMode != 0)
                    {
                        GetComponent<Rigidbody>().isKinematic = true;
                    }
                    else
                    {
                        GetComponent<Rigidbody>().isKinematic = false;
                    }

                    initialize();

                    // Runs after initialize has created the skids for this car.
                    dr.startCheckSkiping();
                }


         }

          


            // Setting start lets Update begin interpolating.
            if (!start)
            {
                start = true;
            }
            // Pose comes first, matching the write order.
            correctPlayerPos = (Vector3)stream.ReceiveNext();
            correctPlayerRot = (Quaternion)stream.ReceiveNext();

            if (MB)
            {
                
               
                // The item count is taken before any extra reads and decides below whether the
                // trailing values are present.
                int len = stream.Count;
                steering = (float)stream.ReceiveNext();

                rotFR = (float)stream.ReceiveNext();
                rotFL = (float)stream.ReceiveNext();
                rotRR = (float)stream.ReceiveNext();
                rotRL = (float)stream.ReceiveNext();

                // GET SKIDS VALUES
                isSkidCarFR = (bool)stream.ReceiveNext();
                isSkidCarFL = (bool)stream.ReceiveNext();
                isSkidCarRR = (bool)stream.ReceiveNext();
                isSkidCarRL = (bool)stream.ReceiveNext();
               

                currentVelocity = (Vector3)stream.ReceiveNext();

                // Horn/light state and rpm are read only when the count exceeds 15; otherwise the
                // previous values stay.
                if (len > 15) {
                    HornOrHeadLights = (int)stream.ReceiveNext();
                    RPM = (float)stream.ReceiveNext();
                }


            }
            // Stamped after every read; Update's extrapolation measures elapsed time from this.
            updateTime = Time.time;

        }

    }

    /// <summary>
    /// Creates skid objects for this car and records the owner's name as the second car's player
    /// name.
    /// </summary>
    void initialize(){
        if (MB)
        {
            Values.setCar.CreateSkid(gameObject);

            Values.PlayerNameMultiCar2 = photonView.owner.name;
            playerName = Values.PlayerNameMultiCar2;
            chatControll = Camera.main.GetComponent<ChatControll>();
        }
        
    }

    /// <summary>
    /// Creates the label once, from the "label" resource, as a child placed 1.4 up and 0.2 back.
    /// Each call rewrites it with the owner name, power and torque, read from a fresh Drivetrain
    /// lookup.
    /// </summary>
    public void updateLabel() {


        if (!label)
        {
            this.label = Instantiate(Resources.Load("label")) as GameObject;
            this.label.transform.parent = gameObject.transform;
            this.label.transform.localPosition = new Vector3(0, 1.4f, -0.2f);
        }
        dr = GetComponent<Drivetrain>();

        label.GetComponent<TextMesh>().text = photonView.owner.name + "\n\n" + dr.maxPower + "hp\n" + dr.maxTorque + "Nm";

       


    }

    /// <summary>
    /// Integer message channel: variable picks the topic and value its meaning. Variable 1 ignores
    /// value, and in variable 2 values 3 and 4 both store the replay state and report a submission.
    /// </summary>
    [PunRPC]
    void SendValue(int variable, int value)
    {

        if (variable == 0)
        {
          
            Values.stateOfMultiRaceCar2 = value;
        }
        if (variable == 1)
        {
            Values.isReadyMultRaceCar2 = true;
        }
        if (variable == 2)
        {
            if (value == 1)
            {
                Values.mainController.multiPlayer.setYes();

            }

            if (value == 2)
            {
            
                Values.mainController.multiPlayer.setNO();
               
            }



            if (value == 3)
            {
                Values.ReplayStateCar2 = value;
                
                Values.mainController.multiPlayer.SubmitionReceived();


            }

            if (value == 4)
            {
                Values.ReplayStateCar2 = value;
                Values.mainController.multiPlayer.SubmitionReceived();

            }


        }
        if (variable == 3)
        {
            if (value == 1)
            {
                Values.mainController.racing.TreeControllFreeDrive();

            }

        }

       // Friend replies use the socketValues enum codes rather than raw numbers.
       if(variable == (int)socketValues.friend)
        {
            if (value == (int)socketValues.yesfriend)
            {
                Values.mainController.onLineRaceMenu.SetYesOther();
            }

            if(value == (int)socketValues.nofriend)
            {
                Values.mainController.onLineRaceMenu.SetNoOther();
            }
        }

        // Negotiation updates apply only in raceMode 0 while negotiating: -2 cancels, and any
        // other value is shifted by 3, so 0 selects toggle 3.
        if(Values.raceMode == 0)
        {
            if(variable == 6 && Values.mainController.multiPlayer.isNegotiationg)
            {
                if(value != -2)
                    Values.mainController.multiPlayer.setToggleNeg2(value + 3);
                if (value == -2)
                    Values.mainController.multiPlayer.CancelNeg();
            }
        }


    }

    /// <summary>
    /// String message channel. In race modes other than 0, setup variables 0-4 apply whatever the
    /// name. In mode 0 they apply only when name equals this car's owner name. Variables 5-9 and
    /// the label refresh run in both modes.
    /// </summary>
    [PunRPC]
    void SendValueStr(int variable, string str, string name) {

        playerName = photonView.owner.name;

        if (Values.raceMode != 0)
        {
            if (variable == 0)
            {

                Values.isReceivedFinishValueMulti = true;
                // The flag is set before parsing, so it is already true if parsing throws.
                sepertaeResult(str);

            }
            if (variable == 1)
            {
                sepertaeCarProperties(str);
            }

            if (variable == 2)
            {
                sepertaeCarColor(str);
            }

            if (variable == 3)
            {
               
               
                // isWheelSet guards so the wheel model is set once per car, while colour and scale
                // can be reapplied.
                if (!isWheelSet)
                {
                    Values.setCar.SetWheel(gameObject);
                    isWheelSet = true;
                }

                // In race modes the wheel scale follows every wheel message; in mode 0 it is
                // applied after the suspension message instead.
                Values.setCar.SetWheelScale(gameObject);
                sepertaeCarWheelColor(str);
            }

            if (variable == 4) {
                sepertaeCarSuspention(str);
                Values.isCarPropertyReceived = true;
            }
        }
        else
        {
            if (name == playerName)
            {

                if (variable == 2)
                {

                    sepertaeCarColor(str);
                }
                if (variable == 1)
                {
                    sepertaeCarProperties(str);
                }
                if (variable == 3)
                {

                    
                    if (!isWheelSet)
                    {
                        Values.setCar.SetWheel(gameObject);
                        isWheelSet = true;
                    }


                    sepertaeCarWheelColor(str);
                }
                    

                if (variable == 4)
                {
                    sepertaeCarSuspention(str);
                    Values.isCarPropertyReceived = true;
                    Values.setCar.SetWheelScale(gameObject);

                }


            }

            
        }

        if (variable == 8) {
            Values.wheelToSet = int.Parse(str);
        }
     
        if (variable == 5) {
            chatControll.onChatMessageReceived(str);

        }

        // Invitation strings are acted on only when name equals Values.PlayerName.
        if (variable == 6 && Values.PlayerName == name)
        {
            if(str == "Invitation")
            {
                // A player already negotiating does not show the prompt and answers the sender
                // with "Negotiating".
                if (!Values.mainController.multiPlayer.isNegotiationg)
                {
                    Values.GetPowerOfCar(gameObject);
                    Values.yes_noText = "Player '" + playerName + "' (" + dr.maxPower + "hp) is invitng you to Race. \nAccept the race?";
                    Values.mainController.multiPlayer.onInvitationReceived();

                    Values.carToInvite = playerName;
                    Values.InvitedCar = gameObject;
                }
                else
                {
                    Values.mainController.multiPlayer.sendValueStr(6, "Negotiating", playerName);
                }

            }
            if(str == "RejectInvitation")
            {
                Values.StringMessage = "Invitation was rejected";
                Values.mainController.SetMessage(5.0f, Color.green, 35, false, 50);

                Values.mainController.multiPlayer.CancelInviting();
            }

            if(str == "Negotiating")
            {
                Values.StringMessage = "Player is negotiating with another player";
                Values.mainController.SetMessage(5.0f, Color.green, 35, false, 50);

                Values.mainController.multiPlayer.CancelInviting();
            }

            if(str == "AcceptInvitation")
            {
                Values.InvitedCar = gameObject;
                Values.mainController.multiPlayer.openNegotiotion();
                // Builds a room name such as "A" + 250 + "#" + 17, giving "A250#17"; the sender
                // becomes master and sends it as variable 7.
                string randomRoom = Values.PlayerName + Random.Range(100, 400) + "#" + Random.Range(0, 400);
                Values.RandomRoomToInvite = randomRoom;
                Values.isMasterInvitation = true;
                Values.mainController.multiPlayer.sendValueStr(7, randomRoom, playerName);

            }
        }

        // The receiving side stores the room name and is not master.
        if (variable == 7 && Values.PlayerName == name)
        {
            Values.RandomRoomToInvite = str;
            Values.isMasterInvitation = false;
        }

        // Variable 9 carries the opponent's numeric id as text; int.Parse throws on anything else.
        if (variable == 9) {
            OtherPlayerId = int.Parse(str);
            Values.mainController.onLineRaceMenu.OponentPlayerId = OtherPlayerId;
            Values.mainController.onLineRaceMenu.OponentPlayerName = name;
            Values.mainController.onLineRaceMenu.checkCurrentCar(OtherPlayerId);

        }



        // Refreshes the label on remote copies so newly applied power and torque show.
        if (!photonView.isMine) {
            updateLabel();
        }

    }

    /// <summary>
    /// "?"[0] is the char '?'. Fields map by position: finish time, then the 100, 200 and 500 km
    /// values, then max speed. Missing fields leave old values, extra fields are ignored, and
    /// non-numeric text makes float.Parse throw.
    /// </summary>
    void sepertaeResult(string ToSeperate){


        string[] _textValues = ToSeperate.Split("?" [0]);


        for (int i = 0; i < _textValues.Length;  i++)
        {
            if (i == 0)
            {
                Values.TimeMultiRaceCarFinish = float.Parse(_textValues [i]);
            }
            else if (i == 1)
            {
                Values.MultiRaceCar100km = float.Parse(_textValues[i]);
             
            }
            else if (i == 2)
            {
                Values.MultiRaceCar200km = float.Parse(_textValues[i]);
               
            }
            else if (i == 3)
            {
                Values.MultiRaceCar500km = float.Parse(_textValues[i]);
               
            }

            else if (i == 4)
            {
                Values.MultiRaceCarMaxSpeed = float.Parse(_textValues[i]);
            }

            else if (i == 5)
            {
                Values.MultiRaceCar200km = float.Parse(_textValues[i]);

            }


        }

    }

    /// <summary>
    /// Positional fields: "300?6000?1200" sets maxPower 300, maxPowerRPM 6000 and mass 1200. Later
    /// fields are torque, torque rpm, Cx, max rpm, transmission, gear and front and rear grip.
    /// </summary>
    void sepertaeCarProperties(string ToSeperate)
    {
        Drivetrain dr = GetComponent<Drivetrain>();
        AerodynamicResistance aR = GetComponent<AerodynamicResistance>();
        Rigidbody rigidbody = GetComponent<Rigidbody>();
            Axles axles = GetComponent<Axles>(); 


        string[] _textValues = ToSeperate.Split("?" [0]);
        for (int i = 0; i < _textValues.Length; i++)
        {
            if (i == 0)
            {
                dr.maxPower = float.Parse(_textValues [i]);
            }
            else if (i == 1)
            {
                dr.maxPowerRPM = float.Parse(_textValues[i]);
            }
            else if (i == 2)
            {
                rigidbody.mass = float.Parse(_textValues[i]);
            }

            else if (i == 3)
            {
                dr.maxTorque = float.Parse(_textValues[i]); ;
            }
            else if (i == 4)
            {
                dr.maxTorqueRPM = float.Parse(_textValues[i]);
            }
            else if (i == 5)
            {
                aR.Cx = float.Parse(_textValues[i]);
            }
            else if (i == 6)
            {
                dr.maxRPM = float.Parse(_textValues[i]);
            }
            else if (i == 7)
            {
            
                string tansmission = _textValues[i];

                // Any text other than RWD, AWD or FWD leaves the transmission unchanged.
                if( tansmission == "RWD"){
                    dr.transmission = Drivetrain.Transmissions.RWD;
                }else if( tansmission == "AWD"){
                    dr.transmission = Drivetrain.Transmissions.AWD;
                }else if( tansmission == "FWD"){
                    dr.transmission = Drivetrain.Transmissions.FWD;
                }
           
             
            }

            else if (i == 8) {
                dr.gear = int.Parse(_textValues[i]);
           
            }

            else if(i == 9)
            {
                axles.frontAxle.forwardGripFactor = float.Parse(_textValues[i]);
            }
            else if (i == 10) {
                axles.rearAxle.forwardGripFactor = float.Parse(_textValues[i]);
            }




        }
       
    }

    /// <summary>
    /// Eight fields: four for body colour RGBA, then four for reflection colour. Missing fields
    /// stay 0, so a four-field string gives a fully transparent black reflection.
    /// </summary>
    void sepertaeCarColor(string ToSeperate)
    {
        Color _carColor = new Color(0.0f, 0.0f, 0.0f, 0.0f);
        Color _reflectionColor = new Color(0.0f, 0.0f, 0.0f, 0.0f);

        string[] _textValues = ToSeperate.Split("?" [0]);
        for (int i = 0; i < _textValues.Length; i++)
        {
            if (i == 0)
            {
                _carColor.r = float.Parse(_textValues[i]);
            }
            else if (i == 1)
            {
                _carColor.g = float.Parse(_textValues[i]);
            }
            else if (i == 2)
            {
                _carColor.b = float.Parse(_textValues[i]);
            }
            else if (i == 3)
            {
                _carColor.a = float.Parse(_textValues[i]);
            }
            else if (i == 4)
            {
                _reflectionColor.r = float.Parse(_textValues[i]);
            }
            else if (i == 5)
            {
                _reflectionColor.g = float.Parse(_textValues[i]);
            }
            else if (i == 6)
            {
                _reflectionColor.b = float.Parse(_textValues[i]);
            }
            else if (i == 7)
            {
                _reflectionColor.a = float.Parse(_textValues[i]);
            }
        }
        GetComponent<BrakeLights>().CarMaterial.color = _carColor;

   
        // The body colour is also stored through Values under this car's online array id.
        Values.CopyAndSetColor(GetComponent<MobileCarController>().idForOnlineCarsArray, _carColor);

        GetComponent<BrakeLights>().CarMaterial.SetColor("_ReflectColor", _reflectionColor);
    }

    /// <summary>
    /// Fields fill wheel colour RGBA in order, and the result goes to the wheel material; missing
    /// fields stay 0.
    /// </summary>
    void sepertaeCarWheelColor(string ToSeperate)
    {
        Color _carColor = new Color(0.0f, 0.0f, 0.0f, 0.0f);

        string[] _textValues = ToSeperate.Split("?" [0]);
        for (int i = 0; i < _textValues.Length; i++)
        {
            if (i == 0)
            {
                _carColor.r = float.Parse(_textValues[i]);
            }
            else if (i == 1)
            {
                _carColor.g = float.Parse(_textValues[i]);
            }
            else if (i == 2)
            {
                _carColor.b = float.Parse(_textValues[i]);
            }
            else if (i == 3)
            {
                _carColor.a = float.Parse(_textValues[i]);
            }
            else if (i == 4)
            {
                _carColor.a = float.Parse(_textValues[i]);
            }
        }
     
       GetComponent<BrakeLights>().WheelMaterial.color = _carColor;




    }

    /// <summary>
    /// Fields are front and rear travel, rate, camber and grip. Grip is also set by the properties
    /// message, so whichever arrives later wins. SetWheelsParams then applies the values to the
    /// wheels.
    /// </summary>
    void sepertaeCarSuspention(string ToSeperate)
    {
        Axles axles = GetComponent<Axles>();   
        string[] _textValues = ToSeperate.Split("?" [0]);
        for (int i = 0; i < _textValues.Length; i++)
        {
            if (i == 0)
            {
                axles.frontAxle.suspensionTravel = float.Parse(_textValues[i]);
            }
            else if (i == 1)
            {
                axles.rearAxle.suspensionTravel = float.Parse(_textValues[i]);
            }
            else if (i == 2)
            {
                axles.frontAxle.suspensionRate = float.Parse(_textValues[i]);
            }
            else if (i == 3)
            {
                axles.rearAxle.suspensionRate = float.Parse(_textValues[i]);
            }
            else if (i == 4)
            {
                axles.frontAxle.camber = float.Parse(_textValues[i]);
            }
                else if (i == 5)
            {
                axles.rearAxle.camber = float.Parse(_textValues[i]);
            }
            else if (i == 6)
            {
                axles.frontAxle.forwardGripFactor = float.Parse(_textValues[i]);
            }

            else if (i == 7)
            {
                axles.rearAxle.forwardGripFactor = float.Parse(_textValues[i]);
            }
        }
        GetComponent<CarDynamics>().SetWheelsParams();

    }
  
}

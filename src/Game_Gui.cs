/*
 * Holds the battle screen's references. For each of the five camera modes named in
 * Custom_CameraType it keeps a CameraControl, its GameObject and its panel. It also holds
 * joysticks for four of the modes, two of them for Best and none for Head, plus four camera
 * sprites.
 */
using UnityEngine;
using UnityEngine.UI;

public class Game_Gui : Gui_Base
{
    public Button cameraSwitch_Btn;
    public Button pause_Btn;

    public GameObject versusPanel;
    public Text playerVS_Txt;
    public Text enemyVS_Txt;

    [Header("Cameras")]
    public CameraControl cameraBest;
    public CameraControl cameraFreelook;
    public CameraControl cameraInputs;
    public CameraControl cameraTopDown;
    public CameraControl cameraHead;

    public GameObject cameraBest_GameObject;
    public GameObject cameraFreelook_GameObject;
    public GameObject cameraInputs_GameObject;
    public GameObject cameraTopDown_GameObject;
    public GameObject cameraHead_GameObject;

    public GameObject cameraBestPanel;
    public GameObject cameraFreelookPanel;
    public GameObject cameraInputsPanel;
    public GameObject cameraTopDownPanel;
    public GameObject cameraHeadPanel;

    [Header("Joysticks")]
    public Joystick cameraBest_JoystickMove;
    public Joystick cameraBest_JoystickRotate;
    public Joystick cameraFreelook_Joystick;
    public Joystick cameraInputs_Joystick;
    public Joystick cameraTopDown_Joystick;

    [Header("Camera Sprites")]
    public Sprite spriteCamera1;
    public Sprite spriteCamera2;
    public Sprite spriteCamera3;
    public Sprite spriteCamera4;
}

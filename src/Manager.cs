/*
 * Keeps a global pause flag and its on-screen state. Setting Paused switches the label and the
 * camera's CRT effect through the single Instance, which Awake assigns, so Paused must not be set
 * before that. Escape toggles the flag each frame, and the log panel is rewritten from
 * Lore.Util.Log every frame.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Manager : MonoBehaviour
{
    static bool paused;
    public static bool Paused
    {
        get { return paused; }
        set
        {
            paused = value;
            if (paused)
                Instance.Pause();
            else
                Instance.Unpause();
        }
    }

    public Text PauseText;
    public Text LogText;

    public static Manager Instance;

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        Unpause();
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
            Paused = !Paused;

        LogText.text = Lore.Util.Log.String;
    }

    void Pause()
    {
        PauseText.text = "STOP";
        // Pausing raises noise, jitter and wobble on the CRT material; Unpause hands the values
        // back to SimpleCRT.SetVariables.
        var mat = Camera.main.GetComponent<SimpleCRT>().mat;
        mat.SetFloat("_NoiseDistortion", 0.5f);
        mat.SetFloat("_Jitter", 0.5f);
        mat.SetFloat("_Wobble", 0.2f);
    }

    void Unpause()
    {
        PauseText.text = "PLAY";
        Camera.main.GetComponent<SimpleCRT>().SetVariables();
    }
}

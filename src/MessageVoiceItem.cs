/*
 * Plays and pauses a voice clip for a chat message through the shared voice audio source. Playing
 * from a stopped state resets the time and slider and starts the clip; playing after a pause
 * resumes it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;


public class MessageVoiceItem : MonoBehaviour
{
    private KaTalkMessage message;

    public Slider       Voiceslider;
    public Text Namelabel;
    private AudioSource audio;
    /// <summary>
    /// Set by Pause and cleared by Play, so the next Play resumes the clip instead of restarting
    /// it.
    /// </summary>
    private bool isPause;
    private float time;
    public GameObject PlayBtn;
    public GameObject PauseBtn;


    // Use this for initialization
    void Start()
    {

    }

	// Update is called once per frame
	void Update()
	{

	}

    private void SetVoice(KaTalkMessage a_message)
    {
        message = a_message;
        Namelabel.text = a_message.strName;
		message.url = "voice_b630";
    }

    public void Play()
    {
        // Replacing the listeners turns the play button into a toggle: after Play, its next click
        // calls Pause, and after Pause it calls Play again.
        PlayBtn.GetComponent<Button>().onClick.RemoveAllListeners();
        PlayBtn.GetComponent<Button>().onClick.AddListener(delegate ()
        {
            Pause();
        });
        if (isPause)
        {
            isPause = false;
            SoundManager.current.Voice.UnPause();
        }
        else
        {
            time = 0;
            Voiceslider.value = 0;
            ResManager.shared().PlayAudioClipVoice("voice_b630");
            audio = SoundManager.current.Voice;
            if (audio != null)
            {
                Debug.Log("audio.time : " + (audio.clip != null ? audio.clip.length : 0f));
                audio.Play();
            }
        }
    }

    public void Pause()
    {
        PlayBtn.GetComponent<Button>().onClick.RemoveAllListeners();
        PlayBtn.GetComponent<Button>().onClick.AddListener(delegate ()
        {
            Play();
        });
        SoundManager.current.Voice.Pause();     
        isPause = true;
    }

    public void BuyVoice()
    {

    }
}

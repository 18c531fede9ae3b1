/*
 * Keeps a three-state sound setting in the PlayerPrefs key "Sound": 0 plays music and effects, 1
 * plays effects only, 2 is silent. SwitchMusic, wired to the button in Start, cycles the key.
 * Update reads it each frame to start or stop music, toggle the effects source and swap the button
 * sprite. Each effect method plays its clip on the shared audioSource unless the key is 2.
 */
using UnityEngine;
using UnityEngine.UI;


public class SoundManager : MonoBehaviour {

    public static SoundManager instance;

    public AudioClip dragAudio;
    public AudioClip dropAudio;
    public AudioClip turnAudio;
    public AudioClip fullColorAudio;
    public AudioClip levelChangeAudio;
    public AudioClip gameOverAudio;
    public AudioSource audioSource;
    public AudioSource musicSource;
    public Button musicBtn;
    public Sprite musicSfx;
    public Sprite sfxOnly;
    public Sprite soundOff;


    private void Awake()
    {
        // The first instance becomes the shared one; later copies remove only this component, not
        // their GameObject.
        if (instance == null) instance = this;
        else Destroy(this);
    }

    private void Start()
    {
        // On first run the key defaults to 0, so music and effects start enabled.
        if (!PlayerPrefs.HasKey("Sound"))
        {
            PlayerPrefs.SetInt("Sound",0);
            musicBtn.image.sprite = musicSfx;
        }

        musicBtn.onClick.AddListener(SwitchMusic);
    }

    private void Update()
    {
        switch (PlayerPrefs.GetInt("Sound"))
        {
            //Musica& SFX
            case 0:
                // Music restarts only when both sources are silent. A playing effect therefore
                // delays it, and the sprite is set only on that restart.
                if (!musicSource.isPlaying && !audioSource.isPlaying)
                {
                    audioSource.enabled = true;
                    musicSource.Play();
                    musicBtn.image.sprite = musicSfx;
                }
                break;
            //SFX
            case 1:
                musicSource.Stop();
                musicBtn.image.sprite = sfxOnly;
                audioSource.enabled = true;
                break;
            //Kapalı
            case 2:
                musicSource.Stop();
                musicBtn.image.sprite = soundOff;
                audioSource.enabled = false;
                break;
        }
    }

    public void DragAudio()
    {
        // Setting the clip before Play cuts off whatever effect the shared source was playing.
        if (PlayerPrefs.GetInt("Sound") != 2)
        {
            audioSource.clip = dragAudio;
            audioSource.Play();
        }
            
    }

    public void DropAudio()
    {
        if (PlayerPrefs.GetInt("Sound") != 2)
        {
            audioSource.clip = dropAudio;
            audioSource.Play();
        }
            
    }

    public void TurnAudio()
    {
        if (PlayerPrefs.GetInt("Sound") != 2)
        {
            audioSource.clip = turnAudio;
            audioSource.Play();
        }
            
    }

    public void FullColorAudio()
    {
        if (PlayerPrefs.GetInt("Sound") != 2)
        {
            audioSource.clip = fullColorAudio;
            audioSource.Play();
        }
           
    }
    public void LevelChangeAudio()
    {
        if (PlayerPrefs.GetInt("Sound") != 2)
        {
            audioSource.clip = levelChangeAudio;
            audioSource.Play();
        }
            
    }

    public void GameOverAudio()
    {
        if (PlayerPrefs.GetInt("Sound") != 2)
        {
            audioSource.clip = gameOverAudio;
            audioSource.Play();
        }
           
    }

    public void SwitchMusic()
    {
        // The order is 0 to 1 to 2 and back to 0; any other stored value is left unchanged, so the
        // button then does nothing.
        switch (PlayerPrefs.GetInt("Sound"))
        {
            case 0:             
                PlayerPrefs.SetInt("Sound", 1);
                break;
            case 1:
                PlayerPrefs.SetInt("Sound", 2);
                break;
            case 2:
                PlayerPrefs.SetInt("Sound", 0);
                break;
        }
        
    }
}

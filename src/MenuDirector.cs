/*
 * Drives the title menu. It spins a preview cube, selects the Play button for keyboard or gamepad,
 * and keeps the menu music and the sound button image in step with the static Common.IsSoundPlay
 * flag, which Directore also reads to decide on stage music.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class MenuDirector : MonoBehaviour
{
    public Sprite imgSoundPlay;
    public Sprite imgSoundStop;
    public Button SoundBtn;

    public GameObject cube;

    public Button PlayButton;

    private float speed;

    void Start()
    {
        cube.GetComponent<Renderer>().material.color = UnityEngine.Random.ColorHSV(0f, 1f, 0.8f, 1f, 0.6f, 1f);

        EventSystem.current.SetSelectedGameObject(PlayButton.gameObject);

        AudioSource audioSource = GetComponent<AudioSource>();

        if(Common.IsSoundPlay == true)
        {
            audioSource.Play();

            ChangeSoundBtnImage(true);
        }
        else
        {
            audioSource.Stop();

            ChangeSoundBtnImage(false);
        }
    }

    void Update()
    {
        // The cube turns 15 degrees per second on each axis, scaled by frame time.
        speed = 15 * Time.deltaTime;

        cube.transform.Rotate(new Vector3(speed, speed, speed));
    }

    public void OnStartBtnClick()
    {
        // A new game always starts at stage 1 with a score of 0; both values are static and would
        // otherwise keep their last values.
        Directore.StageID = 1;
        Directore.Score = 0;

        SceneManager.LoadScene("GameScene");
    }

    public void OnExitBtnClick()
    {
        Application.Quit();
    }

    public void OnSoundBtnClick()
    {
        // The toggle goes by whether the music is actually playing, not by the flag, and then
        // writes the flag for later scenes.
        AudioSource audioSource = GetComponent<AudioSource>();

        if (audioSource.isPlaying)
        {
            audioSource.Stop();
            Common.IsSoundPlay = false;
            ChangeSoundBtnImage(false);
        }
        else
        {
            audioSource.Play();
            Common.IsSoundPlay = true;
            ChangeSoundBtnImage(true);
        }
    }

    private void ChangeSoundBtnImage(bool IsPlay)
    {
        var image = SoundBtn.GetComponent<Image>();

        if(IsPlay)
        {
            image.sprite = imgSoundPlay;
        }
        else
        {
            image.sprite = imgSoundStop;
        }


    }
}

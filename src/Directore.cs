/*
 * Runs one stage and carries game-wide state between scene loads in static fields: StageID, Score,
 * gameTime, CubeLostCount and gameStatus, which Cube reads and writes every frame. Start picks the
 * stage's skybox and particles, spawns the player and the stage's cubes, and starts the music.
 * Update refreshes the HUD, keeps the saved high score and declares a stage or game clear once no
 * object tagged "Cube" remains. It also runs the time limit and the pause menu, and hands an ended
 * stage to CloseStage, which fades the music and then loads the next scene.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System;
using System.Collections;
using UnityEngine.EventSystems;

public class Directore : MonoBehaviour
{
    // ゲームの状態を表す
    public enum GameStatus
    {
        Wait,            //待機中
        paly,            //プレイ中
        Pause,           // ポーズ中
        GameOver,        // 負け
        StageClear,      // ステージクリア
        GameClear        // ゲームクリア
    }

    /// <summary>
    /// StageID is static, so it survives scene reloads; this is how CloseStage moves to the next
    /// stage. The menu's start button resets it to 1.
    /// </summary>
    public static int StageID = 3;
    public static int StageMaxID = 20;
    public static float playerV = 45f;

    public static int CubeLostCount = 0;

    // 現在のゲームの状態  Wait（開始前）で初期化
    public static GameStatus gameStatus = GameStatus.Wait;


    public GameObject player;
    public GameObject cube;
    public GameObject panel;
    public TMP_Text MsgBoxStage;
    public TMP_Text MsgBoxTime;            
    public TMP_Text MsgBoxStatus1;      
    public TMP_Text MsgBoxStatus2;      
    public TMP_Text MsgBoxHighScore;    
    public TMP_Text MsgBoxScore;        
    public TMP_Text MsgBoxCount;  
    public TMP_Text MsgPlayerPos;       

    public AudioClip bgm;
    private AudioSource aud;

    /// <summary>
    /// Score is not reset when a stage reloads, so it adds up across stages until the menu clears
    /// it.
    /// </summary>
    static internal int Score = 0;
    private int HighScore = 0;
    public static float gameTime;

    bool IsAddBonus;

    /// <summary>
    /// Number of cubes spawned this stage. It is set inside CreateCube's argument list, and the hit
    /// count is derived from it.
    /// </summary>
    int CubeCount = 0;
    private int CubeCrushedCount;

    public Image hpBar;
    public Image hpBarX;
    public Image hpBarZ;
    public TMP_Text HPAverage;
    public TMP_Text ShotLV;

    public Material skbox1;
    public Material skbox2;
    public Material skbox3;
    public Material skbox4;
    public Material skbox5;

    public ParticleSystem RainParticle;
    public ParticleSystem SnowParticle;
    public ParticleSystem StarParticle;

    public GameObject MenuPanel;
    public ParticleSystem HappyParticle;

    private GameObject playerIns;

    #region Init
    /// <summary>
    /// Resets the clock to 60 seconds and the lost count. Start calls it on every scene load.
    /// </summary>
    public static void InitGame()
    {
        gameTime = 60f;
        CubeLostCount = 0;
    }

    private void InitGame2()
    {
        IsAddBonus = false;
        HPAverage.text = string.Empty;

        // ポーズメニューを非アクティブにしておく
        MenuPanel.SetActive(false);

        //Time.timeScale = 1 は通常の時間の進み
        Time.timeScale = 1;
    }

    #endregion

    void Start()
    {
        Camera.main.transform.position = new Vector3(-45f, 17f, -45f);
        Camera.main.transform.rotation = Quaternion.Euler(0f, 45.0f, 0f);

        var pos = new Vector3(-16f, 4f, -16f);
        playerV = 45f;

        if(StageID == 1)
        {
            RenderSettings.skybox = skbox1;
        }

        else {
            RenderSettings.skybox = skbox2;
        }

        // Stage looks repeat in pairs ten apart: for example, 3 and 13 both get skybox 3 with
        // stars. Any other StageID gets skybox 1 and no particles.
        switch (StageID)
        {
            case 1:
            case 11:
                RenderSettings.skybox = skbox1;
                break;

            case 2:
            case 12:
                RenderSettings.skybox = skbox2;
                break;

            case 3:
            case 13:
                RenderSettings.skybox = skbox3;

                StarParticle.Play();
                break;

            case 4:
            case 14:
                RenderSettings.skybox = skbox4;
                SnowParticle.Play();

                break;

            case 5:
            case 15:
                RenderSettings.skybox = skbox5;

                StarParticle.Play();

                break;

            case 6:
            case 16:
                RenderSettings.skybox = skbox1;

                SnowParticle.Play();

                break;

            case 7:
            case 17:
                RenderSettings.skybox = skbox2;

                StarParticle.Play();

                break;

            case 8:
            case 18:
                RenderSettings.skybox = skbox3;

                SnowParticle.Play();

                break;

            case 9:
            case 19:
                RenderSettings.skybox = skbox4;

                StarParticle.Play();

                break;

            case 10:
            case 20:
                RenderSettings.skybox = skbox5;

                SnowParticle.Play();

                break;


            default:
                RenderSettings.skybox = skbox1;
                break;
        }

        gameStatus = GameStatus.paly;

        panel.GetComponent<Renderer>().material.color = UnityEngine.Random.ColorHSV(0.5f, 1, 0.3f, 0.3f, 0.6f, 1);

        // The player instance is kept in playerIns; the position text, the position bars and the
        // pause menu all act on it.
        playerIns = Instantiate(player, pos, Quaternion.identity);

        InitGame();
        InitGame2();

        CreateCube();


        // オーディオソースを取得しておく
        aud = GetComponent<AudioSource>();

        if(Common.IsSoundPlay == true)
        {
            aud.clip = bgm;

            //ループ再生、再生開始
            aud.loop = true;
            aud.Play();
        }
        else
        {
            //Soundを停止して
            aud.Stop();
        }

        // The best score persists across sessions under the PlayerPrefs key "SCORE", with 0 as the
        // default.
        HighScore = PlayerPrefs.GetInt("SCORE", 0);
        MsgBoxHighScore.text = "High Score: " + HighScore.ToString();
    }

    void Update()
    {

        MsgBoxScore.text = "Score: " + Score.ToString();

        // Whenever the running score passes the stored best, it is saved at once, so leaving
        // mid-stage still keeps it.
        if (HighScore < Score)
        {
            HighScore = Score;
            MsgBoxHighScore.text = "HighScore: " + HighScore.ToString();
            PlayerPrefs.SetInt("SCORE", HighScore);
            PlayerPrefs.Save();
        }

        GameObject[] cubes = GameObject.FindGameObjectsWithTag("Cube");

        // Hits are the cubes neither lost nor still present: 100 spawned, 3 fallen and 60 left
        // gives 37. A cube destroyed any other way also counts as a hit.
        CubeCrushedCount = CubeCount - CubeLostCount - cubes.Length;

        if (gameStatus == GameStatus.paly)
        {
            MsgBoxCount.text = "Hit: " + CubeCrushedCount.ToString() + "/" + CubeCount.ToString();

        }

        if (playerIns)
        {

            string posx = playerIns.transform.localPosition.x.ToString("0.0");
            string posz = playerIns.transform.localPosition.z.ToString("0.0");

            MsgPlayerPos.text =  "MOVE: " + posx + "  " + posz;
        }

        ShotLV.text = "Shot LV:" + Player.ShotLV.ToString();

        // ゲーム中でなければ判定を行わない
        if (gameStatus != GameStatus.GameOver && cubes.Length <= 0)
        {
            // Clear is tested on every frame with no tagged cube left, so the status is set again
            // on each frame of the fade. Finishing stage StageMaxID ends the game instead of the
            // stage.
            if (StageID == StageMaxID)
            {
                gameStatus = GameStatus.GameClear;
            }
            else
            {
                gameStatus = GameStatus.StageClear;
            }
        }

        if (gameStatus == GameStatus.StageClear)
        {
            MsgBoxStatus1.text = "Stage Clear!";

            // The bonus is ten points per remaining second: 23.4 seconds gives 234. IsAddBonus
            // keeps it to one award, although this branch runs on every frame of the fade.
            if ((gameTime > 0f) && (!IsAddBonus))
            {
                int bonus = (int)(gameTime * 10);
                MsgBoxStatus2.text = "Time Bonus +" + bonus.ToString();

                Score = Score + bonus;
                IsAddBonus = true;
            }

            // A stage clear fades the music faster than the other endings.
            CloseStage(true);
        }

        else if (gameStatus == GameStatus.GameClear)
        {
            MsgBoxStatus1.text = "Game Clear !!!\n" +
                                 "Score: " + Score.ToString();
            MsgBoxStatus1.color = new Color32(255, 50, 0, 255);

            HappyParticle.Play();

            CloseStage(false);
        }
        else if (gameStatus == GameStatus.GameOver)
        {
            MsgBoxStatus1.text = "Game Over";

            CloseStage(false);
        }

        // Below 6 seconds the whole seconds show as a countdown, so 4.7 shows "4"; under 1 second
        // the text is cleared.
        if ((gameStatus == GameStatus.paly) && (gameTime > 0))
        {
            gameTime -= Time.deltaTime;
            MsgBoxTime.text = "Time Limit: " + gameTime.ToString("0.0");

            if (gameTime < 6.0f)
            {
                 if (gameTime < 1.0f)
                {
                    MsgBoxStatus1.text = string.Empty;
                }
                else
                {
                    MsgBoxStatus1.text = ((int)gameTime).ToString();
                }
                
            }
        }
        else if (((gameStatus == GameStatus.paly)
                || (gameStatus == GameStatus.GameOver))
                && (panel.transform.position.y > -50))
        {
            // Once time is up during play, or after game over, the floor sinks 0.1 per frame until
            // it reaches y -50.
            panel.transform.Translate(0, -0.1f, 0);
        }

        // HP
        DispHpBar();
        DispHpBarXZ();

        // ポーズキーを向いたら）
        if (Input.GetButtonDown("Cancel"))
        {
            DispMenu();
        }

        // The music follows Time.timeScale: it pauses while the pause menu holds time at 0 and
        // resumes once time runs again.
        if (aud.isPlaying && Time.timeScale == 0)
        {
            aud.Pause();
        }
        if (!aud.isPlaying && Time.timeScale != 0)
        {
            aud.Play();
        }
    }

    /// <summary>
    /// Cancel toggles the menu: from Pause it resumes the game, and from any status other than play
    /// it does nothing.
    /// </summary>
    private void DispMenu()
    {
        if (gameStatus == GameStatus.Pause)
        {
            // 「ゲーム中」にしてメニューウィンドウを閉じ、通常の時間を進ませる
            CloseMenu();
            return;
        }

        if (gameStatus != GameStatus.paly)
        {
            // ゲーム中以外はポーズメニューを開かない
            return;
        }

        // Opening the menu moves the player to the floor centre but keeps its height.
        playerIns.transform.position = new Vector3(0f, playerIns.transform.position.y, 0f);

        // ステータスを変更し、メニューウィンドウを表示
        gameStatus = GameStatus.Pause;
        MenuPanel.SetActive(true);

        // ボタンを配置する
        Button[] buttons = MenuPanel.GetComponentsInChildren<Button>();

        // The first button is selected one frame later by a coroutine; yield return null still
        // moves on while timeScale is 0. At least one Button must sit under MenuPanel.
        StartCoroutine(SelectNextFrame(buttons[0].gameObject));

        // 時間を止める
        Time.timeScale = 0;
    }

    private IEnumerator SelectNextFrame(GameObject target)
    {
        yield return null;

        // 現在のゲームオブジェクト選択状態を解除し、「Null」を選択状態に設定
        EventSystem.current.SetSelectedGameObject(null);

        // ボタンが選択された状態にする
        EventSystem.current.SetSelectedGameObject(target);

        yield break;
    }

    /// <summary>
    /// Undoes DispMenu: the status returns to play, the panel is hidden and time runs again.
    /// </summary>
    public void CloseMenu()
    {
        gameStatus = GameStatus.paly;
        MenuPanel.SetActive(false);

        Time.timeScale = 1;
    }

    private void DispHpBar()
    {
        // The bar length is one minus Player.shotAverage. For example, 0.7 gives a bar at 0.3
        // scale, yellow because it is above 0.6, with the text "30"; above 0.8 the bar turns red.
        float hpAVG = 1 - Player.shotAverage;

        hpBar.rectTransform.localScale = new Vector2(hpAVG, 1);

        if (Player.shotAverage > 0.8f)
        {

            hpBar.GetComponent<Image>().color = new Color32(255, 0, 0, 150);
        }
        else if (Player.shotAverage > 0.6f)
        {
            hpBar.GetComponent<Image>().color = new Color32(255, 255, 60, 150);
        }
        else
        {
            hpBar.GetComponent<Image>().color = new Color32(90, 255, 60, 150);
        }

        HPAverage.text = ((int)(hpAVG * 100)).ToString();



    }

    private void DispHpBarXZ()
    {
        if (playerIns == null)
        {
            return;
        }

        // Each bar shows how far the player is from the floor centre along one axis, as a fraction
        // of the floor's half-size, which Panel changes over time. A floor scale x of 40 and a
        // player x of -15 give 15/20 = 0.75; beyond the edge the value is capped at 1.
        float x = (panel.transform.localScale.x) / 2;
        float z = (panel.transform.localScale.z) / 2;

        float px = playerIns.transform.localPosition.x / x;
        float pz = playerIns.transform.localPosition.z / z;

        if (px < 0)
        {
            px = px * (-1);
        }

        if (pz < 0)
        {
            pz = pz * (-1);
        }

        Debug.Log("PosX:" + px.ToString());
      
        if (px > 1)
        {
            px = 1;
        }

        if (pz >1)
        {
            pz = 1;
        }

        hpBarX.rectTransform.localScale = new Vector2(px, 1);

        hpBarZ.rectTransform.localScale = new Vector2(pz, 1);
    }

    private void CreateCube()
    {
        MsgBoxStage.text = "Stage: " + StageID.ToString();
        // Stages share cube layouts in pairs, and later pairs spawn more cubes in a wider area
        // with a smaller height step. A StageID outside 1–20 spawns nothing, so the next Update
        // finds no cubes and clears the stage.
        switch (StageID)
        {
            case 1:
            case 2:
                CreateCubeBlock(CubeCount = 100, 50f, 0.1f, 6f, 6f);
                break;

            case 3:
            case 4:
                CreateCubeBlock(CubeCount = 150, 100f, 0.1f, 7f, 7f);
                break;

            case 5:
            case 6:
                CreateCubeBlock(CubeCount = 200, 150f, 0.1f, 8f, 8f);
                break;

            case 7:
            case 8:
                CreateCubeBlock(CubeCount = 250, 100f, 0.1f, 9f, 9f);
                break;

            case 9:
            case 10:
                CreateCubeBlock(CubeCount = 300, 80f, 0.1f, 10f, 10f);
                break;

            case 11:
            case 12:
                CreateCubeBlock(CubeCount = 400, 70f, 0.08f, 11f, 11f);
                break;

            case 13:
            case 14:
                CreateCubeBlock(CubeCount = 700, 60f, 0.05f, 12f, 12f);
                break;

            case 15:
            case 16:
                CreateCubeBlock(CubeCount = 900, 60, 0.04f, 13, 13);
                break;

            case 17:
            case 18:
                CreateCubeBlock(CubeCount = 1100, 60, 0.03f, 14, 14);
                break;

            case 19:
            case 20:
                CreateCubeBlock(CubeCount = 1500, 60, 0.025f, 15, 15);
                break;

            default:
                break;
        }

        
    }

    /// <summary>
    /// Each cube gets a uniform random x and z within ±rangeX and ±rangeZ and a bright random
    /// colour, and sits higher than the one before. For stages 19–20 the 1500 cubes span heights
    /// from 1.5 to 38.975.
    /// </summary>
    private void CreateCubeBlock(int count, float startIndex, float heightStep, float rangeX, float rangeZ)
    {
        Quaternion r = Quaternion.Euler(0f, 0f, 0f);

        for (int i = 0; i < count; i++)
        {
            float rand_x = UnityEngine.Random.Range(-rangeX, rangeX);
            float rand_z = UnityEngine.Random.Range(-rangeZ, rangeZ);


            // Cubes stack upward by index: with start 50 and step 0.1, cube 0 is at height 5 and
            // cube 99 at 14.9.
            GameObject cube1 = Instantiate(cube, new Vector3(rand_x, (i + startIndex) * heightStep, rand_z), r);
            cube1.GetComponent<Renderer>().material.color = UnityEngine.Random.ColorHSV(0f, 1f, 0.8f, 1f, 0.6f, 1f);
        }
    }


    /// <summary>
    /// Reloads the game scene with the current StageID and Score; Start then resets the clock.
    /// </summary>
    public void GameReStart()
    {
        SceneManager.LoadScene("GameScene");
    }

    public void GameClose()
    {
        // Leaving from the pause menu: time must run again, or the menu cube stands still.
        Time.timeScale = 1;
        SceneManager.LoadScene("Menu");
    }

    /// <summary>
    /// Volume drops by a fixed step per frame, not per second: from 1, a stage clear takes about
    /// 334 frames and the other endings take 500. At zero, a stage clear advances StageID and
    /// reloads the game scene, and every other status returns to the menu.
    /// </summary>
    private void CloseStage(bool IsFast)
    {
        //Volume がまだある場合
        if (aud.volume > 0f)
        {
            if (IsFast)
            {
                aud.volume -= 0.003f;
            }
            else
            {
                aud.volume -= 0.002f;
            }

        }
        //Volumeがなくなった場合
        else
        {
            if (gameStatus == GameStatus.StageClear)
            {
                StageID = StageID + 1;
                SceneManager.LoadScene("GameScene");
            }
            else if (gameStatus == GameStatus.GameClear)
            {
                SceneManager.LoadScene("Menu");
            }
            else
            {
                SceneManager.LoadScene("Menu");
            }
        }
    }
}

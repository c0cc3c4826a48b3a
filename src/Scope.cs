/*
 * Keeps a scope object hovering over the player each frame and shows a FIRE alert when a Cube
 * touches it. Its height follows the highest Cube: above 4 it rises to 1.5 over that Cube and
 * grows a BoxCollider downward, otherwise it stays at 4 with a zero-size collider. A Cube
 * collision sets red colours, the three texts and a catch sound, and a coroutine restores the
 * defaults 0.3 seconds later. Outside the play state the texts are cleared every frame, and on
 * GameOver the scope is deactivated.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class Scope : MonoBehaviour
{
    GameObject player;
    GameObject[] cubes;
    public GameObject ScopeColliderArea;
    /// <summary>
    /// Semi-transparent black, put back on the material whenever the info is cleared.
    /// </summary>
    Color32 defaultColor = new Color32(0, 0, 0, 130);
    public TMP_Text MsgScopeInfo;
    public TMP_Text MsgSensorInfo;
    public TMP_Text MsgScopeOnInfo;
    AudioSource aud;
    public AudioClip clipCatch;
    private Color32 txtDefaultColor = new Color32(0, 100, 0, 255);

    // Start is called before the first frame update
    void Start()
    {
        aud = GetComponent<AudioSource>();
    }

    // Update is called once per frame
    void Update()
    {
        // Looked up every frame, so the scope stops following once no Player-tagged object exists.
        player = GameObject.FindGameObjectWithTag("Player");
        if (player)
        {
            Vector3 PlayerPos = player.transform.position;
            cubes = GameObject.FindGameObjectsWithTag("Cube");
            //スコープの基本高さ
            float basicPos = 4;
            //センサーとプレイヤーの高さ調整
            Vector3 setUpHight = new Vector3(PlayerPos.x, basicPos, PlayerPos.z);
            BoxCollider CubeArea = gameObject.GetComponent<BoxCollider>();


            if (cubes.Length != 0)
            {
                // Starting at 2 means cubes lower than 2 never count, and only cubes above
                // basicPos (4) raise the scope.
                float maxHight = 2;
                foreach (GameObject cube in cubes)
                {
                    if (cube.transform.position.y > maxHight)
                    {
                        maxHight = cube.transform.position.y;
                    }
                }
                //スコープが基本高さ以上の時
                if (maxHight > basicPos)
                {
                    setUpHight = new Vector3(PlayerPos.x, maxHight + 1.5f, PlayerPos.z);
                    gameObject.transform.position = setUpHight;

                    MsgScopeOnInfo.transform.position = new Vector3(setUpHight.x, setUpHight.y + 2, setUpHight.z);
                    //あたり判定設定
                    CubeArea.size = new Vector3(0.9f, gameObject.transform.position.y / gameObject.transform.localScale.y * 0.4f, 0.9f);
                    // Moving the centre down by half the size makes the box hang below the scope
                    // instead of straddling it, here from 7.5 down to 4.5.
                    CubeArea.center = new Vector3(0, -CubeArea.size.y / 2, 0);
                }
                else
                {
                    setUpHight = new Vector3(PlayerPos.x, basicPos, PlayerPos.z);
                    gameObject.transform.position = setUpHight;
                    // With a zero-size box no Cube can touch the scope, so no FIRE alert shows at
                    // this height.
                    CubeArea.size = new Vector3(0, 0, 0);
                    CubeArea.center = new Vector3(0, 0, 0);
                    SetDefaultInfo();
                }

            }
            else
            {
                // With no cubes the texts are not cleared here; CloseInfo or the non-play check
                // does that.
                CubeArea.size = new Vector3(0, 0, 0);
                CubeArea.center = new Vector3(0, 0, 0);
                gameObject.transform.position = setUpHight;
            }
        }
        if (Directore.gameStatus == Directore.GameStatus.GameOver)
        {
            gameObject.SetActive(false);
        }

        //ゲームスタート時のはじめだけ
        if (Directore.gameStatus != Directore.GameStatus.paly)
        {
            // This runs every frame outside play, so any alert shown then is wiped at once.
            SetDefaultInfo();
        }
    }

    void SetDefaultInfo()
    {
        //初期化設定
        gameObject.GetComponent<Renderer>().material.color = defaultColor;
        MsgScopeInfo.text = string.Empty;
        MsgScopeOnInfo.text = string.Empty;
        MsgSensorInfo.text = string.Empty;
    }

    void SetFireInfo()
    {
        string s = "< FIRE >";
        // It acts only when the alert is not already showing, so repeated hits in the 0.3 s window
        // neither replay the sound nor start more coroutines; the clearing in CloseInfo re-arms
        // it.
        if (MsgScopeOnInfo.text != s)
        {
            //撃つ表記
            gameObject.GetComponent<Renderer>().material.color = new Color32(255, 0, 0, 230);
            // These GetComponent calls need MsgScopeInfo on a UI TextMeshProUGUI and
            // MsgScopeOnInfo on a world-space TextMeshPro.
            MsgScopeInfo.GetComponent<TextMeshProUGUI>().color = Color.red;
            MsgScopeInfo.text = s;

            MsgScopeOnInfo.GetComponent<TextMeshPro>().color = Color.red;
            MsgScopeOnInfo.text = s;
            MsgSensorInfo.text = "Catch";
            // The sound needs both an idle AudioSource and the Common.IsSoundPlay setting.
            if (!aud.isPlaying && Common.IsSoundPlay)
            {
                aud.volume = 0.3f;
                aud.PlayOneShot(clipCatch);
            }
            StartCoroutine(CloseInfo());
        }
    }

    void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.CompareTag("Cube"))
        {
            SetFireInfo();
        }
    }
    /// <summary>
    /// Clears after 0.3 s, though the Update branches that call SetDefaultInfo may clear it sooner.
    /// </summary>
    IEnumerator CloseInfo()
    {
        yield return new WaitForSeconds(0.3f);
        SetDefaultInfo();
    }
}

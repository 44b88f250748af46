/*
 * Runs one round of a note-stacking game: MakeMoney spawns a random note prefab off-screen at x=6,
 * MoveMoneyToCenter brings it into play, and a tap or release drops it through MoneyDrop. In mode
 * 1 the player drags the note sideways; in mode 2 it slides and bounces between the edges on its
 * own. When a dropped note first collides, MoneyCrl starts ShowGetMoney, which scores the note and
 * spawns the next one, so notes come one at a time. The shared fields currentMat, markMoney, count
 * and canDrag carry state between these coroutines and Update. OnEnable and OnDisable set up and
 * tear down each round, and the GameOver event leads through OverGame to the end view.
 */
using UnityEngine;
using System.Collections;

public class MainMng : MonoBehaviour {

    /// <summary>
    /// Set in Awake; MoneyCrl reaches this object through Instance to start ShowGetMoney by name.
    /// </summary>
    static MainMng instance;
    public static MainMng Instance
    {
        get
        {
            return instance;
        }
    }

    /// <summary>
    /// Moved to the landed note and played in ShowGetMoney when count is a multiple of 10.
    /// </summary>
    public ParticleSystem mainMoneyMaker;

    /// <summary>
    /// One entry is picked at random per note; its index plus one is the score the note adds.
    /// </summary>
    public GameObject[] moneyPrefabs;

    public GameObject cloudPrefab;
    public GameObject FlyerPrefab;
    public GameObject balloonPrefab;

    public GameObject tip1;
    public GameObject tip2;

    /// <summary>
    /// Only its y is read, as the height at which notes spawn and wait.
    /// </summary>
    public Transform markMakeMoneyY;

    [Range(-1, 1)]
    float originalMoneyX = 0;

    /// <summary>
    /// World x of the press; the drag offset is measured from here.
    /// </summary>
    float mouseSPx;
    float mouseNPx;
    /// <summary>
    /// The note now in play; ShowGetMoney sets it to null, so Update does nothing until MakeMoney
    /// spawns the next one.
    /// </summary>
    GameObject currentMat;
    /// <summary>
    /// The last dropped note; camera follow, the fly score position and sky element heights are
    /// taken from it.
    /// </summary>
    GameObject markMoney;
    /// <summary>
    /// Parent of every spawned clone, so destroying it in OnDisable removes the whole round at
    /// once.
    /// </summary>
    GameObject myRecycleGameObject;
    /// <summary>
    /// Each spawn takes this sorting order and post-increments it, so later notes draw over earlier
    /// ones; OnEnable resets it to 5.
    /// </summary>
    int markMoneyLayer = 5;

    /// <summary>
    /// Base the drag offset is added to, and the place a note is put back to when it crosses the
    /// edge.
    /// </summary>
    Vector3 markOriginalCurrentMatPosition;

    /// <summary>
    /// True only once a note has reached its waiting place; MoneyDrop clears it, so each note drops
    /// once.
    /// </summary>
    bool canDrag=false;
    // Set by a press that Update reads in play, so the release of the Back to game tap drops nothing.
    bool isPressInGame=false;

    public tk2dUIItem btn_pause;
    public GameObject pauseObject;
    public tk2dUIItem btn_BackToGame;
    public tk2dUIItem btn_BackToMenu;
    public tk2dUIItem btn_Share;

    public tk2dTextMesh textmeshFlyScore;
    public tk2dTextMesh textmeshScore;

    /// <summary>
    /// Mode 2 slide speed, 4 + count / 20; after 10 drops it is 4.5.
    /// </summary>
    private float currentMatSpeed = 4;

    public tk2dSprite backGroudSky;

    /// <summary>
    /// Half the note's collider width, added to |x| so the edge tests use the note's outer edge.
    /// </summary>
    private float half_currentMatSizeX;

    private int moneyId;

    /// <summary>
    /// Drops so far this round, raised by MoveCamera(1); it drives sky stretch, camera follow,
    /// slide speed, balloons and particles.
    /// </summary>
    private int count = 0;

    void Awake()
    {
        instance = this;
        iTween.Init(textmeshFlyScore.gameObject);

        // Shows the tip for the current mode; the first play press or drop hides both.
        if (GlobelDate.gameModelid == 1)
        {
            tip1.SetActive(true);
        }
        else
        {
            tip2.SetActive(true);
        }
    }

	// Use this for initialization
    void OnEnable()
    {
        // These handlers are removed again in OnDisable, so showing the main view again does not
        // add them twice.
        btn_pause.OnClick += Btn_Pause_Click;
        btn_BackToGame.OnClick += Btn_BackToGame_Click;
        btn_BackToMenu.OnClick += Btn_BackToMenu_Click;
        btn_Share.OnClick += Btn_Share_Click;
        
        // A fresh recycle parent each round, since OnDisable destroyed the last one.
        myRecycleGameObject = new GameObject();
        myRecycleGameObject.name = "recycleObject";
        myRecycleGameObject.transform.parent = transform;

        GameEventMng.GameOver += GameOver;

        // Parents this object to the camera so it moves with it; OverGame and Btn_BackToMenu_Click
        // give it back to this object before the view is left.
        GameObject.Find("AnthorMove").transform.localPosition = Vector3.zero;
        GameObject.Find("AnthorMove").transform.parent = Camera.main.transform;

        textmeshScore.text = "000";

        GlobelDate.scoreInGame = 0;

        canDrag = false;
        
        markMoneyLayer = 5;
        // Started by name, like the later MakeMoney starts; StopAllCoroutines in OnDisable ends
        // any pending one.
        StartCoroutine("MakeMoney");
    }

    void OnDisable()
    {
        // Undoes the sky stretch MoveCamera applied during the round.
        backGroudSky.scale = new Vector3(1,1.2f,1);
        GameEventMng.GameOver -= GameOver;

        btn_pause.OnClick -= Btn_Pause_Click;
        btn_BackToGame.OnClick -= Btn_BackToGame_Click;
        btn_BackToMenu.OnClick -= Btn_BackToMenu_Click;
        btn_Share.OnClick -= Btn_Share_Click;

        // Also clears count, speed and the pause and game-over flags for the next round.
        ReCycleClonesAndResetDates();

        pauseObject.SetActive(false);
        StopAllCoroutines();
    }

    void Start()
    {
        mainMoneyMaker.renderer.sortingOrder = 10;
        
        currentMatSpeed = 4;
    }

    void Update()
    {
        // Input is read only while a live note exists and the game is neither paused nor over.
        if (!GlobelDate.isGameOver&&GlobelDate.isPause == false && currentMat!=null && currentMat.activeSelf)
        {

            if (GlobelDate.gameModelid == 1)
            {
                if (Input.GetMouseButtonDown(0))
                {
                    mouseSPx = Camera.main.ScreenToWorldPoint(Input.mousePosition).x;
                    markOriginalCurrentMatPosition = currentMat.transform.position;
                    isPressInGame = true;

                    tip1.SetActive(false);
                    tip2.SetActive(false);

                }

                if (canDrag)
                {
                    if (Input.GetMouseButton(0))
                    {
                        mouseNPx = Camera.main.ScreenToWorldPoint(Input.mousePosition).x;

                        // Example: press at x = 0.5, finger now at 1.2, so the note sits 0.7 to
                        // the right of its base.
                        float offsetX = mouseNPx - mouseSPx;
                        currentMat.transform.localPosition = markOriginalCurrentMatPosition + new Vector3(offsetX, 0, 0);
                    }

                    // Needs a press that began in play, so a release left over from a tap
                    // elsewhere drops nothing.
                    if (Input.GetMouseButtonUp(0) && isPressInGame)
                    {
                        MoneyDrop();
                        MarkMoney(currentMat);
                    }
                }

                if (currentMat != null)
                {
                    // With half width 0.8 and x = 3.3, the edge is at 4.1 > 4, so the note snaps
                    // back and the press point is rebased, letting the drag go on from there.
                    if (Mathf.Abs(currentMat.transform.position.x) + half_currentMatSizeX > 4)
                    {
                        currentMat.transform.position = markOriginalCurrentMatPosition;
                        mouseSPx = Camera.main.ScreenToWorldPoint(Input.mousePosition).x;
                    }
                }
            }
            else if (GlobelDate.gameModelid == 2)
            {
                if (currentMat != null)
                {
                    // Only outward motion is flipped, so a note past 3.6 that is already heading
                    // back is not reversed again on every frame.
                    if (Mathf.Abs(currentMat.transform.position.x) + half_currentMatSizeX > 3.6f)
                    {
                        if (currentMat.transform.position.x > 0)
                        {
                            if (currentMat.rigidbody2D.velocity.x > 0)
                            {
                                currentMat.rigidbody2D.velocity = new Vector2(currentMat.rigidbody2D.velocity.x * -1, currentMat.rigidbody2D.velocity.y);
                            }
                        }
                        else if (currentMat.transform.position.x < 0)
                        {
                            if (currentMat.rigidbody2D.velocity.x < 0)
                            {
                                currentMat.rigidbody2D.velocity = new Vector2(currentMat.rigidbody2D.velocity.x * -1, currentMat.rigidbody2D.velocity.y);
                            }
                        }
                    }
                }

                // A press on the pause button is not a drop tap.
                if (canDrag && Input.GetMouseButtonDown(0) && !btn_pause.IsPressed)
                {
                    MoneyDrop();
                    // Clears the slide right after the body turns dynamic, so the note falls
                    // straight down.
                    currentMat.rigidbody2D.velocity = Vector2.zero;
                    MarkMoney(currentMat);

                    tip1.SetActive(false);
                    tip2.SetActive(false);
                }

            }
        }
    }


    /// <summary>
    /// Turns the body dynamic so gravity drops the note, and schedules the camera step.
    /// </summary>
    void MoneyDrop()
    {
        canDrag = false;
        currentMat.rigidbody2D.isKinematic = false;

        StartCoroutine(MoveCamera(1));
    }

    IEnumerator MakeMoney()
    {
        yield return new WaitForSeconds(0.5f);

        moneyId = Random.Range(0, moneyPrefabs.Length);
        // x = 6 is off the right side; mode 1 tweens it in from there in MoveMoneyToCenter.
        currentMat = GameObject.Instantiate(moneyPrefabs[moneyId], new Vector3(6, markMakeMoneyY.transform.position.y, 0), Quaternion.identity)as GameObject;
        currentMat.transform.parent = myRecycleGameObject.transform;
        currentMat.transform.renderer.sortingOrder = markMoneyLayer++;

        half_currentMatSizeX = 0.5f * currentMat.GetComponent<BoxCollider2D>().size.x;

        if (GlobelDate.gameModelid == 2)
        {
            // Mode 2 brings the note to the right end of its 3.6 bounce range, its outer edge just
            // at the bound.
            iTween.MoveTo(currentMat, iTween.Hash(
                   "position", new Vector3(3.6f - half_currentMatSizeX, markMakeMoneyY.transform.position.y, 0),
                   "time", 0.5f,
                   "easetype", iTween.EaseType.linear
                   ));
        }

        StartCoroutine("MoveMoneyToCenter");
    }

    IEnumerator MoveMoneyToCenter()
    {
        if (GlobelDate.gameModelid == 1)
        {
            // Tweens to a random x in [-1, 1]; the 0.6 s wait outlasts the 0.5 s tween, so the
            // base is read where the note came to rest.
            iTween.MoveTo(currentMat, iTween.Hash(
                    "position", new Vector3(Random.Range(-1, 1.0f), markMakeMoneyY.transform.position.y, 0),
                    "time", 0.5f,
                    "easetype", iTween.EaseType.easeInOutBack
                    ));

            SoundMng.Instance.Play(SoundMng.soundName.move);
            yield return new WaitForSeconds(0.6f);
            markOriginalCurrentMatPosition = currentMat.transform.position;

            canDrag = true;
        }
        else if (GlobelDate.gameModelid == 2)
        {
            // Waits out the 0.5 s spawn tween, then slides the note left at currentMatSpeed.
            currentMatSpeed = 4f + count / 20f;
            yield return new WaitForSeconds(0.5f);
            currentMat.rigidbody2D.velocity = new Vector2(-1.0f * currentMatSpeed, 0);
            canDrag = true;
        }

        // Sky elements are placed from markMoney, the previous note, so none appear before the
        // first drop.
        MakeSkyElement();
    }

    IEnumerator MoveCamera(int cameramoveid)
    {
        // The 1.2 s delay gives the dropped note time to fall before the camera and sky change.
        yield return new WaitForSeconds(1.2f);
        if (cameramoveid == 1)
        {
            count++;
            // With count = 5 the sky's y scale becomes 1.5.
            backGroudSky.scale = new Vector3(1, 1 + count / 10f, 0);

            // From the fifth drop on, the camera moves to 2 above the last note, but only while
            // that note is above y = 0.
            if (markMoney != null && count > 4)
            {
                if (markMoney.transform.position.y > 0)
                {
                    iTween.MoveTo(Camera.main.gameObject, new Vector3(0, markMoney.transform.position.y + 2, Camera.main.transform.position.z), 1);
                }
            }
        }

        if (cameramoveid == 2)
        {
            // Returns the camera to y = 0 over count / 10 seconds, the same time OverGame waits.
            iTween.MoveTo(Camera.main.gameObject, iTween.Hash(
                       "position", new Vector3(0, 0, Camera.main.transform.position.z),
                       "time", count / 10f,
                       "easetype", iTween.EaseType.easeInOutCirc
                       ));
        }
    }

    void MarkMoney(GameObject mark)
    {
        markMoney = mark;
    }

    void GameOver()
    {
        // Runs on the GameEventMng.GameOver event subscribed in OnEnable.
        StartCoroutine("OverGame");

        print("GameOver");
    }

    IEnumerator OverGame()
    {
        if (currentMat != null)
        {
            currentMat.SetActive(false);
        }
        SoundMng.Instance.Play(SoundMng.soundName.death);
        StartCoroutine(MoveCamera(2));
        // Waits for the camera scroll back, then one more second before the end view.
        yield return new WaitForSeconds(count/10f);

        yield return new WaitForSeconds(1.0f);
        SoundMng.Instance.Play(SoundMng.soundName.boomb);
        // Taken back from the camera before MainToEnd disables this view.
        GameObject.Find("AnthorMove").transform.parent = this.transform;
        SceneMng.Instance.MainToEnd();

    }

    /// <summary>
    /// Started by MoneyCrl on a note's first collision. It scores the note, shows a fly text at it,
    /// starts the next note unless the game is over, then flies the text to the score label and
    /// updates it. Example: moneyId 2 adds 3 to the score and shows "+30000".
    /// </summary>
    IEnumerator ShowGetMoney()
    {
        if (count % 10 == 0)
        {
            mainMoneyMaker.transform.position = markMoney.transform.position;
            mainMoneyMaker.Play();
        }
        SoundMng.Instance.Play(SoundMng.soundName.jump);

        currentMat = null;
        GlobelDate.scoreInGame += moneyId + 1;

        yield return new WaitForSeconds(0);

        textmeshFlyScore.text = "+" + (moneyId+1) + "0000";

        textmeshFlyScore.transform.position = new Vector3
            (markMoney.transform.position.x, 
            markMoney.transform.position.y - 0.5f, 
            markMoney.transform.position.z);

        textmeshFlyScore.renderer.enabled = true;

        iTween.ScaleTo(textmeshFlyScore.gameObject, new Vector3(1, 1, 1), 0.5f);

        // The next note spawns while the fly text is still animating, so play does not wait for
        // it.
        if (!GlobelDate.isGameOver)
        {
            StartCoroutine("MakeMoney");
        }
        yield return new WaitForSeconds(0.5f);

        
        // The fly text's target is half a unit lower while count is 4 or less.
        if (count > 4)
        {
            iTween.MoveTo(textmeshFlyScore.gameObject,
            new Vector3(textmeshScore.transform.position.x - 0.5f, textmeshScore.transform.position.y, textmeshScore.transform.position.z),
            0.6f);
        }
        else
        {
            iTween.MoveTo(textmeshFlyScore.gameObject,
            new Vector3(textmeshScore.transform.position.x - 0.5f, textmeshScore.transform.position.y - 0.5f, textmeshScore.transform.position.z),
            0.6f);
        }

        iTween.ScaleTo(textmeshFlyScore.gameObject, new Vector3(0.2f, 0.2f, 1), 0.6f);
        yield return new WaitForSeconds(0.6f);

        // The "000" format pads to three digits, so 7 shows as "007".
        textmeshScore.text = GlobelDate.scoreInGame.ToString("000");
        SoundMng.Instance.Play(SoundMng.soundName.money);
        textmeshFlyScore.renderer.enabled = false;
    }

    /// <summary>
    /// Adds scenery around the last note: a cloud 10 above with chance 0.7, a flyer 11 above with
    /// chance 0.3, and a balloon 3 below when count is a multiple of 10. All are parented to the
    /// recycle object, so they go with the round.
    /// </summary>
    void MakeSkyElement()
    {
        if (Random.Range(0.0f, 1.0f) > 0.3 && markMoney != null)
        {
            GameObject clone = GameObject.Instantiate(cloudPrefab, new Vector3(Random.Range(-1, 1.0f), markMoney.transform.position.y + 10, 0), Quaternion.identity) as GameObject;
            clone.transform.parent = myRecycleGameObject.transform;
        }

        if (Random.Range(0.0f, 1.0f) > 0.7 && markMoney != null)
        {
            GameObject clone = GameObject.Instantiate(FlyerPrefab, new Vector3(Random.Range(-1, 1.0f), markMoney.transform.position.y + 11, 0), Quaternion.identity) as GameObject;
            clone.transform.parent = myRecycleGameObject.transform;
        }

        if (count % 10 == 0 && markMoney != null)
        {
            GameObject clone = GameObject.Instantiate(balloonPrefab, new Vector3(Random.Range(-1, 1.0f), markMoney.transform.position.y - 3, 0), Quaternion.identity) as GameObject;
            clone.transform.parent = myRecycleGameObject.transform;
        }

    }


    /// <summary>
    /// Called from OnDisable; OnEnable creates the new recycle parent.
    /// </summary>
    void ReCycleClonesAndResetDates()
    {
        Destroy(myRecycleGameObject);
        count = 0;
        currentMatSpeed = 4;
        GlobelDate.isGameOver = false;
        GlobelDate.isPause = false;
    }

    /// <summary>
    /// 各种按钮监听
    /// </summary>


    void Btn_Pause_Click()
    {
        SoundMng.Instance.Play(SoundMng.soundName.button);
        // Pause does nothing once the game is over.
        if (!GlobelDate.isGameOver)
        {
            if (currentMat != null)
            {
                // x < 2 means the note has left its x=6 spawn point. BackToGame uses the same test
                // to unfreeze it, once the note has been dropped.
                if (currentMat.transform.position.x < 2)
                {
                    currentMat.rigidbody2D.isKinematic = true;
                }
            }
            GlobelDate.isPause = true;

            pauseObject.SetActive(true);
        }
    }

    void Btn_BackToMenu_Click()
    {
        print("BackToMenu");
        SoundMng.Instance.Play(SoundMng.soundName.button);
        // The view switch waits for the fade, so the pause panel and AnthorMove are handled before
        // this view is disabled.
        SceneMng.Instance.MainToTitle();

        pauseObject.SetActive(false);

        GameObject.Find("AnthorMove").transform.parent = this.transform;

    }

    void Btn_BackToGame_Click()
    {
        print("BackToGame");
        SoundMng.Instance.Play(SoundMng.soundName.button);
        pauseObject.SetActive(false);
        isPressInGame = false;

        if (currentMat != null)
        {
            // A note that has not been dropped yet is not markMoney, so it stays kinematic until
            // its drop.
            if (currentMat.transform.position.x < 2 && currentMat == markMoney)
            {
                currentMat.rigidbody2D.isKinematic = false;
            }
        }
        GlobelDate.isPause = false;
    }

    void Btn_Share_Click()
    {
        SoundMng.Instance.Play(SoundMng.soundName.button);

        SceneMng.Instance.Share();
    }

}

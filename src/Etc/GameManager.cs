/*
 * Runs the game session as a singleton kept across scene loads: menus, countdown, lives, score,
 * respawning, and switching between the in-game camera and a separate UI camera. Start shows the
 * main menu. PlayGame resets state, spawns the player if no Player-tagged object exists, and
 * enables the spawner. Each frame, Update re-finds the MainCamera, counts down, handles Escape
 * pausing and toggles the UI camera. Other scripts call PlayerDied and AddScore; game over
 * disables the spawner and shows the end screen.
 */
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameManager : MonoBehaviour
{
    public static GameManager Instance { get; set; }
    [Header("Player Stats")]
    public int playerLives = 3;
    public float score;
    public float timer = 180;

    private float currentTimer;
    private bool isGameOver;

    [Header("Game Objects")]
    public GameObject playerPrefab;
    public GameObject spawner;
    public Transform spawnPoint;

    [Header("UI Elements")]
    public GameObject mainMenu;
    public GameObject pauseMenu;
    public GameObject gameUI;
    public GameObject endGame;
    public GameObject UIcam;
    public TextMeshProUGUI livesText;
    public TextMeshProUGUI scoreText;
    public TextMeshProUGUI timerText;
    public TextMeshProUGUI endText;

    GameObject player;
    GameObject cam;
    void Awake()
    {
        // Runs before the singleton check, so even a duplicate manager removes the scene's Player;
        // PlayGame later spawns one from playerPrefab.
        if (GameObject.FindWithTag("Player"))
        {
            Destroy(GameObject.FindWithTag("Player"));
        }
        spawner = GameObject.FindWithTag("Spawner");

        // Only the first instance survives scene loads and a later copy destroys itself;
        // RestartGame clears Instance so the reloaded scene's manager can register.
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(gameObject);

        }
    }
    void Start()
    {
        SwitchMenu(mainMenu);
        UpdateUI();
        CheckCamera();
        
    }
    void Update()
    {
        // ShowMenu and HideMenu branch on cam, so it is refreshed every frame and stays null while
        // no object carries the MainCamera tag.
        cam = GameObject.FindGameObjectWithTag("MainCamera");

        HandleCountdown();
        CheckPause();
        CheckCamera();

    }
    void CheckCamera()
    {
        if(cam == null)
        {
            UIcam.SetActive(true);
        }
        else
        {
            UIcam.SetActive(false);
        }
    }
    void CheckPause()
    {
        // Escape is ignored on the main menu and after game over; pause state is read from
        // Time.timeScale, which ShowMenu sets to 0 and HideMenu to 1.
        if(Input.GetKeyDown(KeyCode.Escape) && !isGameOver && !mainMenu.activeSelf)
        {
            if (Time.timeScale == 1f)
            {
                PauseGame();
            }
            else
            {
                ResumeGame();
            }
        }
        
    }
    void PauseGame()
    {
        ShowMenu(pauseMenu);
    }
    public void ResumeGame()
    {
        HideMenu(pauseMenu);
    }
    void HandleCountdown()
    {
        // currentTimer stays 0 until PlayGame sets it, so nothing counts down on the menu;
        // clamping to 0 lets EndGame fire only once.
        if(currentTimer > 0)
        {
            currentTimer -= Time.deltaTime;
           
            UpdateUI();

            if(currentTimer <= 0)
            {
                currentTimer = 0;
                EndGame();
            }
        } 
    }
    /// <summary>
    /// Called on the player's death; at 0 lives or fewer the game ends, otherwise the player is
    /// moved back to the spawn point.
    /// </summary>
    public void PlayerDied()
    {
        playerLives -= 1;
        UpdateUI();
        if(playerLives <= 0)
        {
            NegativeTriggerGameOver();
        }
        else
        {
            RespawnPlayer();
        }
    }
    public void AddScore(float points)
    {
        score += points;
        UpdateUI();
    }
    void UpdateUI()
    {
        livesText.SetText("Lives: " + playerLives.ToString());
        scoreText.SetText("Score: " + score.ToString());
        timerText.SetText("Time: " + Mathf.CeilToInt(currentTimer).ToString());
    }
    void NegativeTriggerGameOver()
    {
        // Losing costs a fifth of the score: 500 becomes 400.
        score -= (score/5);
        TriggerGameOver("Try again, you will succeed. Your final score was: " + score);
    }
    void TriggerGameOver(string message)
    {
        isGameOver = true;
        HideMenu(gameUI);
        spawner.SetActive(false);
        SwitchMenu(endGame);
        endText.SetText(message);
    }
    public void RestartGame()
    {
        // Clearing Instance first lets the reloaded scene's GameManager take the singleton in
        // Awake instead of destroying itself.
        Instance = null;
        Destroy(gameObject);
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
        Time.timeScale = 1;
    }
    public void PlayGame()
    {
        currentTimer = timer; 
        HideMenu(mainMenu);
        ShowMenu(gameUI);
        ResetGameState();
        if (GameObject.FindWithTag("Player") == null)
        {  
            // player is assigned only here, and RespawnPlayer uses it.
            player = Instantiate(playerPrefab, spawnPoint.position, spawnPoint.rotation);
        }
        spawner.SetActive(true);
        LockCursor();

        // Needed because ShowMenu(gameUI) above set timeScale to 0.
        Time.timeScale = 1;

    }
    public void ExitGame()
    {
        Application.Quit();
    }
    void RespawnPlayer()
    {
        //fix playercharacter
        player.transform.position = spawnPoint.position;
        // Pushes the teleport into the physics scene at once, so the CharacterController moves on
        // from the spawn point.
        Physics.SyncTransforms();
        player.GetComponent<CharacterMovementScript>().Health = 100;
        player.GetComponentInChildren<PlayerCamera>().totalAmmoCount = 300;

        spawner.GetComponent<Spawner>().KillAllEnemies();

    }
    void EndGame()
    {
        // Remaining lives multiply the score: 400 points with 2 lives left becomes 400 + 800 =
        // 1200.
        score += score * playerLives;

        TriggerGameOver("Congrats! You have beaten the game. Your final score was: " + score);
    }
    void ResetGameState()
    {
        currentTimer = timer;
        isGameOver = false;
        playerLives = 3;
        score = 0;
        UpdateUI();

    }
    void SwitchMenu(GameObject menu)
    {
        HideAllMenus();
        ShowMenu(menu);
    }
    void ShowMenu(GameObject menu)
    {
        // Showing any menu, the gameplay HUD included, freezes time; with a camera present, its
        // Stop flag makes PlayerCamera free the cursor instead.
        if (cam != null)
        {
            cam.GetComponent<PlayerCamera>().Stop = true; //stops camera in game
        }
        else //else stops camera in menu
        {
            Cursor.lockState = CursorLockMode.None;
            Cursor.visible = true;

        }
        Time.timeScale = 0; //freeze game
        menu.SetActive(true);


    }
    void HideMenu(GameObject menu)
    {

        // Mirrors ShowMenu: resumes the camera or locks the cursor, hides the UI camera and sets
        // timeScale back to 1.
        if (cam != null)
        {
            cam.GetComponent<PlayerCamera>().Stop = false; //resumes camera in game
        }
        else
        {
         
            Cursor.lockState = CursorLockMode.Locked;
            Cursor.visible = false;
        }
        UIcam.SetActive(false);

        menu.SetActive(false);
        Time.timeScale = 1; //unfreezes
    }
    void HideAllMenus()
    {
        mainMenu.SetActive(false);
        pauseMenu.SetActive(false);
        gameUI.SetActive(false);
        endGame.SetActive(false);
    }
    void LockCursor()
    {
        Cursor.lockState = CursorLockMode.Locked;
        Cursor.visible = false;
    }
}

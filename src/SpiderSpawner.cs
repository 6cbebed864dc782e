/*
 * Sets up and runs a round: Awake resets GD, spawns spiderCount spiders evenly on a circle with
 * the player's spider at the bottom, and hides the end, pause and prompt sprites. Start chains the
 * intro fades that call GD.Start. Update handles Escape pausing and the pause menu, the Enter skip
 * that Spider enables after the player dies, and the keypress after a win. SetWinner adds a point
 * and leads either to a restart or, at three points, back to the main menu.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SpiderSpawner : MonoBehaviour
{
    public int spiderCount = 8;
    public float distance = 40;
    public SpriteRenderer[] sprites;
    public Slash[] slashes;
    public GameObject pausedGo;
    public SpriteRenderer[] endSprites;
    public SpriteRenderer[] finalSprites;
    /// <summary>
    /// Set in Awake; Spider calls SetSkippable and SetWinner through it.
    /// </summary>
    public static SpiderSpawner shared;
    public SpriteRenderer pressAnyKey;
    public SpriteRenderer pressEnter;
    bool paused;
    bool restart;
    private bool goBack;
    private bool skippable;
    /// <summary>
    /// Selected pause row, wrapped into 0..pauseMenuItems.Length − 1 each paused frame.
    /// </summary>
    int pauseIndex;
    public SpriteRenderer[] pauseMenuItems;

    private void Awake()
    {
        GD.Reset();
        GameManager.shared.FadeOut();
        shared = this;
        var spawnPosition = new Vector3(0, -distance, 0);
        // Spiders sit 360 / spiderCount degrees apart at radius distance; rotAdjust puts spider
        // GD.playerColor at (0, −distance). With 8 spiders and player color 3, spider 3 gets 3 ×
        // 45 − 135 = 0 and spider 0 gets −135.
        var spiderWidth = 360f / spiderCount;
        var rotAdjust = (GD.playerColor) * -(spiderWidth);

        for (var i = 0; i < spiderCount; i++)
        {
            var pos = Quaternion.Euler(0, 0, (i * spiderWidth) + rotAdjust) * spawnPosition;
            // Spawned with no rotation; Spider.Start turns each to face the center.
            GameObject spiderGo = (GameObject) Instantiate(Resources.Load("Spider"), Vector3.zero,
                Quaternion.identity);
            spiderGo.transform.parent = transform;
            spiderGo.transform.position = pos;
            var spider = spiderGo.GetComponent<Spider>();
            // Color and body follow the spawn index; the player's body is replaced below.
            spider.matIndex = i;
            spider.bodyIndex = i;
            GD.spiders.Add(spider);
        }

        // Needs child order to match spawn order, so child GD.playerColor is the player's spider.
        GameObject go = transform.GetChild(GD.playerColor).gameObject;
        Spider playerSpider = go.GetComponent<Spider>();
        playerSpider.SetBodyIndex(GD.playerBody);
        playerSpider.playerControlled = true;
        GD.chosenSpider = playerSpider;

        foreach (var spriteRenderer in sprites)
        {
            var color = spriteRenderer.color;
            color.a = 0;
            spriteRenderer.color = color;
            spriteRenderer.enabled = true;
        }


        // The pause menu starts hidden; togglePause shows it.
        Renderer[] renderers = pausedGo.GetComponentsInChildren<Renderer>();
        foreach (var renderer in renderers)
        {
            renderer.enabled = false;
        }

        for (var i = 0; i < slashes.Length; i++)
        {
            slashes[i].color = GD.colors[i];
        }

        foreach (var spriteRenderer in sprites)
        {
            var color = spriteRenderer.color;
            color.a = 0;
            spriteRenderer.color = color;
            spriteRenderer.enabled = true;
        }

        foreach (var spriteRenderer in endSprites)
        {
            spriteRenderer.enabled = false;
        }

        foreach (var spriteRenderer in finalSprites)
        {
            spriteRenderer.enabled = false;
        }

        pressAnyKey.enabled = false;
        pressEnter.enabled = false;

        UpdateSlashes();
    }

    /// <summary>
    /// Slash i shows the score of color i, so GD.scores needs at least as many entries as slashes.
    /// </summary>
    public void UpdateSlashes()
    {
        for (var i = 0; i < slashes.Length; i++)
        {
            slashes[i].SetCount(GD.scores[i]);
        }
    }

    /// <summary>
    /// Below 3 points the scene can be restarted with any key after 1 second; at 3 the final sprite
    /// shows and any key returns to the main menu. Skipping ends because the round is over.
    /// </summary>
    public void SetWinner(int index)
    {
        GD.scores[index]++;
        GD.endState = true;
        skippable = false;
        pressEnter.enabled = false;
        if (GD.scores[index] < 3)
        {
            UpdateSlashes();
            endSprites[index].enabled = true;
            AnimationHelper.Wait(1, () =>
            {
                pressAnyKey.enabled = true;
                restart = true;
            });
        }
        else
        {
            finalSprites[index].enabled = true;
            AnimationHelper.Wait(1, () =>
            {
                pressAnyKey.enabled = true;
                goBack = true;
            });
        }
    }

    /// <summary>
    /// Called by the player's spider when it dies, offering an early end with Enter.
    /// </summary>
    public void SetSkippable()
    {
        pressEnter.enabled = true;
        skippable = true;
    }

    void Start()
    {
        // First sprite fades in over 0.2 s, holds 2 s and fades out; the second fades in, GD.Start
        // is called, and it fades out a second later.
        AnimationHelper.AnimateAlpha(sprites[0], 1, 0.2f, () =>
        {
            AnimationHelper.Wait(2, () =>
            {
                AnimationHelper.AnimateAlpha(sprites[0], 0, 0.2f, () =>
                {
                    AnimationHelper.AnimateAlpha(sprites[1], 1, 0.2f, () =>
                    {
                        GD.Start();
                        AnimationHelper.Wait(1, () =>
                        {
                            AnimationHelper.AnimateAlpha(sprites[1], 0, 0.2f, () => { });
                        });
                    });
                });
            });
        });
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            togglePause();
        }

        // Highlights the selected row at alpha 1 and others at 0.5; arrows move the selection and
        // Return acts: 0 resumes, 1 reloads Scene1, 2 loads MainMenu.
        if (paused)
        {
            for (var i = 0; i < pauseMenuItems.Length; i++)
            {
                var pauseMenuItem = pauseMenuItems[i];
                var pauseMenuItemColor = pauseMenuItem.color;
                pauseMenuItemColor.a = i == pauseIndex ? 1 : 0.5f;
                pauseMenuItem.color = pauseMenuItemColor;
            }

            if (Input.GetKeyDown(KeyCode.UpArrow))
            {
                pauseIndex--;
            }
            else if (Input.GetKeyDown(KeyCode.DownArrow))
            {
                pauseIndex++;
            }
            else if (Input.GetKeyDown(KeyCode.Return))
            {
                switch (pauseIndex)
                {
                    case 0:
                        togglePause();
                        break;
                    case 1:
                        LoadScene("Scene1");
                        break;
                    case 2:
                        LoadScene("MainMenu");
                        break;
                }
            }

            // Wraps both ways: with 3 items, −1 becomes 2 and 3 becomes 0.
            pauseIndex += pauseMenuItems.Length;

            pauseIndex %= pauseMenuItems.Length;
        }
        else if (skippable)
        {
            if (Input.GetKeyDown(KeyCode.Return))
            {
                // Marks every alive spider dead, then revives one chosen at random, so only one
                // remains alive.
                var alive = new List<Spider>();

                foreach (var spider in GD.spiders)
                {
                    if (spider.alive)
                    {
                        alive.Add(spider);
                        spider.alive = false;
                    }
                }

                alive[Random.Range(0, alive.Count)].alive = true;
                skippable = false;
                pressEnter.enabled = false;
            }
        }
        else if (restart)
        {
            // restart and goBack are set by SetWinner's delayed callbacks.
            if (Input.anyKeyDown)
            {
                LoadScene("Scene1");
            }
        } else if (goBack)
        {
            if (Input.anyKeyDown)
            {
                LoadScene("MainMenu");
            }
        }
    }

    private void LoadScene(string sceneName)
    {
        // Time.timeScale persists across scene loads, so it is reset in case the game was paused.
        Time.timeScale = 1;
        GameManager.shared.FadeIn(() => { SceneManager.LoadScene(sceneName); });
    }

    private void togglePause()
    {
        // Pausing clears GD.active, which halts Spider.Update, sets timeScale to 0, shows the menu
        // and selects the first row.
        paused = !paused;
        GD.active = !paused;
        Time.timeScale = paused ? 0 : 1;
        Renderer[] renderers = pausedGo.GetComponentsInChildren<Renderer>();
        foreach (var renderer in renderers)
        {
            renderer.enabled = paused;
        }

        if (paused)
        {
            pauseIndex = 0;
        }
    }
}

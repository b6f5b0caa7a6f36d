/*
 * Handles the player being hit. Each bullet collision starts GetHit, which removes one hitpoint
 * after 0.01 s. At zero or below it runs the death sequence: it stops or lowers the music, plays
 * the death sound, records the score, counts the run for ads, stops the spawner and shows the
 * end-of-game UI.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class HealthManager : MonoBehaviour
{
    public int MaxHealth;
    public int hitpoints;
    public BulletSpawner spawner;
    public GameObject deathEffectPrefab;
    public GameObject player;
    public Animator scoreAnimation;
    public Animator heatButtonAnimator;
    public Animator exitButtonAnimator;
    public GameObject restartButton;
    public InterstitialAdsManager interstitialAdsManager;
    public ScoreDataManager scoreDataManager;
    public SFXManager sfxManager;
    public AudioSource audioSource;

    public void RestartButton()
    {
        // Loads build index 0. timeScale is global, so it is set back to 1 in case the game was
        // slowed or paused.
        Application.LoadLevel(0);
        Time.timeScale = 1f;
    }

    public void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.gameObject.CompareTag("Bullet"))
        {
            // Bullets in any state other than active are not destroyed here, and active ones are
            // destroyed half a second later. Both kinds cost one hitpoint.
            if (collision.gameObject.GetComponent<Bullet>().bulletState != BulletStates.active)
            {
                StartCoroutine(GetHit());
            }
            else
            {
                Destroy(collision.gameObject, 0.5f);
                StartCoroutine(GetHit());
            }
        }
    }

    IEnumerator GetHit()
    {
        yield return new WaitForSeconds(0.01f);

        hitpoints -= 1;        

        if (hitpoints <= 0)
        {
            GetComponent<SpriteRenderer>().color = Color.yellow;
            // Turning the collider off stops further bullets from starting more hits.
            GetComponent<CircleCollider2D>().enabled = false;

            VFXManager.Instance.ScreenShake(0.3f, 0.3f);
            VFXManager.Instance.SlowMo(0.2f, 0.5f);

            songs currentSong;

            // When muted, playing songs are stopped; the list index is cast to songs, so the list
            // order must match that enum. Otherwise playing songs drop to 0.3 volume.
            if (sfxManager.isMuted == true)
            {
                foreach(AudioSource song in sfxManager.songAudiosources)
                {
                    if(song.isPlaying == true)
                    {
                        currentSong = (songs)(sfxManager.songAudiosources.IndexOf(song));
                        sfxManager.StopSong(currentSong);
                    }
                }
            }
            else
            {
                foreach (AudioSource song in sfxManager.songAudiosources)
                {
                    if (song.isPlaying == true)
                    {
                        song.volume = 0.3f;
                    }
                }
            }

            sfxManager.PlaySFX(SFX.playerDeath);
            
            // Destroy takes effect at the end of the frame, so the steps below still run.
            Destroy(transform.gameObject);

            Instantiate(deathEffectPrefab, transform.position, Quaternion.identity);

            scoreDataManager.AddScore(ScoreManager.Instance.totalScore);

            interstitialAdsManager.OnRunEnded();

            if (ScoreManager.Instance.hadHeatUsage)
                heatButtonAnimator.SetTrigger("FadeOut");

            // BulletSpawner checks this flag only at the start of each cycle.
            spawner.gameEnded = true;

            exitButtonAnimator.SetTrigger("Clicked");

            scoreAnimation.SetTrigger("End");

            restartButton.SetActive(true);

            gameObject.SetActive(false);
        }
    }
}

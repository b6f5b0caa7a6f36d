/*
 * Keeps the score, the heat meter and the near-miss multiplier. Bullet reports near misses and
 * normal points here. Each report adds score and heat, then raises or resets the multiplier,
 * updating the texts, heat slider and heat button along the way.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
public class ScoreManager : MonoBehaviour
{
    public int totalScore = 0;
    public int heat = 0;

    public static ScoreManager Instance;
    public Slider heatBar;
    public PlayerInput playerInput;
    public Button heatButton;
    public GameObject heatBarFill;
    public TextMeshProUGUI scoreText;
    public TextMeshProUGUI nearMissMultiplierText;

    /// <summary>
    /// Heat at which the heat button is enabled and the bar shows the gradient's end colour.
    /// </summary>
    public int minHeatValue = 20;

    public int nearMissMultiplier = 1;

    [HideInInspector]
    public float noInteractionTimer = 0f;
    public float interactionWindow = 5f;
    [HideInInspector]
    public bool hadHeatUsage;

    void Awake()
    {
        Instance = this;
    }

    public void SyncTextScore(bool shake)
    {
        scoreText.text = totalScore.ToString();

        if(shake)
            VFXManager.Instance.TextShake(scoreText, 2f, 0.2f);
    }

    public void SyncTextMultiplier(float shakeRatio)
    {
        nearMissMultiplierText.text = "x" + nearMissMultiplier.ToString();

        VFXManager.Instance.ScreenShake(0.1f * shakeRatio, 0.1f);
    }

    public void AddNearMiss(int nearMissScore)
    {
        float point = nearMissScore;
        bool shake = false;

        // Near misses score at least 3 base points, and the bonus is 3 × multiplier × points. For
        // example, a distance of 1 at multiplier 2 gives 3 × 2 × 3 = 18 and adds 10 heat.
        if (point < 3)
        {
            point = 3;
            shake = true;
        }

        float noMissBonusPoint = 3 * nearMissMultiplier * point;

        var intScore = (int)noMissBonusPoint;

        if (intScore > 0)
        {
            shake = true;
        }

        totalScore += intScore;

        AddHeat(5 * nearMissMultiplier);

        SyncTextScore(shake);

        
        NearMissMultiplierManager(true);
    }

    public void AddNormalPoint(int normalPoint)
    {
        float diff = normalPoint;

        // Normal points are capped at 10, so 14 becomes 10. Zero or negative adds no score but
        // still adds 1 heat and resets the multiplier.
        if (diff >= 10)
        {
            diff = 10;
        }

        var intScore = (int)diff;

        if (intScore > 0)
        {
            totalScore += intScore;
            SyncTextScore(true);
        }

        AddHeat(1);

        NearMissMultiplierManager(false);
        
    }
    
    public void AddHeat(int addedHeat)
    {
        // Heat grows only while below minHeatValue, so it can overshoot: with a threshold of 20,
        // 18 plus 5 gives 23 and the button turns on.
        if (heat < minHeatValue)
        {
            heat += addedHeat;
            heatBar.value += addedHeat;
            if (heat >= minHeatValue)
            {
                heatButton.interactable = true;
            }
        }
        
        if(minHeatValue <= heat)
        {
            var heatBarFillParameters = heatBarFill.GetComponent<SliderColorManager>();
            heatBarFillParameters.fillImage.color = heatBarFillParameters.gradient.Evaluate(1f);
        }
    }

    public void HeatButton()
    {
        heat = 0;
        heatBar.value = 0;

        var heatBarFillParameters = heatBarFill.GetComponent<SliderColorManager>();
        heatBarFillParameters.fillImage.color = heatBarFillParameters.gradient.Evaluate(0.0f);
        heatButton.interactable = false;

        // hadHeatUsage makes HealthManager fade out the heat button when the player dies.
        hadHeatUsage = true;
    }

    public void NearMissMultiplierManager(bool isNearMiss)
    {
        float shakeRatio = 1;

        if (isNearMiss)
        {
            // The ratio uses the multiplier before the increase: 3 gives about 0.33 and the
            // multiplier becomes 4. It stops rising at 9.
            shakeRatio = Mathf.Clamp((nearMissMultiplier / 9f), 0.1f, 1);
            
            if (nearMissMultiplier < 9)
            {
                nearMissMultiplier = nearMissMultiplier + 1;

                SyncTextMultiplier(shakeRatio);
            }
        }
        else
        {
            noInteractionTimer = 0f;

            if (nearMissMultiplier != 1)
            {
                nearMissMultiplier = 1;

                SyncTextMultiplier(shakeRatio);
            }
        }
    }

    public float GetDifficultyModifier()
    {
        return 1;
    }
}

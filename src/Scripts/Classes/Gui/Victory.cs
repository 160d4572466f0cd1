/*
 * End screen that ranks all players by score. Start builds one slide and one name label per
 * player, best score first, and shows the first player's rank, colour, name and score. Each slide
 * change then animates these to the new slide's player. The slides and playerNames lists are
 * filled in the same order, so index i of each belongs to the same player and matches the slide
 * show's index. The next button appears on the last slide and leads to "Feedback".
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class Victory : MonoBehaviour
{
    public CanvasGroup canvasGroup;
    public SlideShow slideShow;
    public VictorySlide slidePrefab;
    public Text playerNamePrefab;
    public Transform board;
    public Sprite[] rankOutlines;
    public Image rankOutline;
    public Text rankText;
    public Graphic[] colors;
    public Text scoreText;
    public CanvasGroup nextButton;

    private List<VictorySlide> slides = new List<VictorySlide>();
    private List<Text> playerNames = new List<Text>();
    private int score;

    private void Start()
    {
        // Players with equal scores share a group, and groups are ordered from the highest score
        // down.
        var groups =
            from player in Singleton<GameManager>.Instance.Players
            group player by player.score
            into g
            orderby g.Key descending
            select g;

        int rank = 1;

        foreach (var group in groups)
        {
            foreach (var player in group)
            {
                var slide = Instantiate(slidePrefab, slideShow.content);
                slide.Init(player, rank);
                slides.Add(slide);

                var playerName = Instantiate(playerNamePrefab, board);
                playerName.text = player.name;
                playerNames.Add(playerName);
            }

            // Rank grows by the group size, so scores 10, 8, 8, 5 get ranks 1, 2, 2, 4.
            rank += group.Count();
        }

        // Assumes at least one player; slides[0] is a top scorer.
        var firstSlide = slides[0];
        UpdateRank(firstSlide);

        var firstColors = firstSlide.Player.character.colors;
        var color = firstColors[0];

        foreach (var graphic in colors)
        {
            graphic.color = color;
        }

        // Only the first name is set fully opaque here; the others are faded in as their slides
        // come up.
        playerNames[0].SetAlpha(1f);

        score = firstSlide.Player.score;
        UpdateScoreText();

        slideShow.Init();
        slideShow.SlideChanged += OnSlideChanged;

        canvasGroup.Show();
    }

    private void OnSlideChanged(int lastSlideIndex, int currentSlideIndex)
    {
        var slide = slides[currentSlideIndex];

        // The outline shrinks over 0.25 s, and a second tween grows it back after a 0.25 s delay.
        // The rank sprite and text are swapped in OnStart, when the outline is at its smallest.
        rankOutline.transform.DOScale(0f, 0.25f)
            .SetEase(Ease.InBack);

        rankOutline.transform.DOScale(1f, 0.25f)
            .SetEase(Ease.OutBack)
            .SetDelay(0.25f)
            .OnStart(() => UpdateRank(slide));

        foreach (var graphic in colors)
        {
            graphic.DOColor(slide.Player.character.colors[0], 0.5f)
                .SetEase(Ease.Linear);
        }

        // The previous player's name fades out while the current one fades in, keeping one name
        // visible at a time.
        playerNames[lastSlideIndex].DOFade(0f, 0.5f)
            .SetEase(Ease.Linear);

        playerNames[currentSlideIndex].DOFade(1f, 0.5f)
            .SetEase(Ease.Linear);

        // Counts the shown score from its current value to the new player's score over 0.5 s,
        // refreshing the text on each update; for example, 12 to 7 passes through the values in
        // between.
        DOTween.To(() => score, x => score = x, slide.Player.score, 0.5f)
            .OnUpdate(UpdateScoreText);

        // The last slide index is Players.Count - 1; once it is reached, the next button is shown.
        if (currentSlideIndex >= Singleton<GameManager>.Instance.Players.Count - 1)
        {
            nextButton.Show();
        }
    }

    private void UpdateRank(VictorySlide slide)
    {
        // Rank 1 uses outline 0 and tied players share an outline, so rankOutlines needs an entry
        // for every rank that can occur.
        rankOutline.sprite = rankOutlines[slide.Rank - 1];
        rankText.text = slide.Rank + ".";
        rankText.color = slide.Player.character.colors[0];
    }

    private void UpdateScoreText()
    {
        scoreText.text = Singleton<LocalizationManager>.Instance.GetLocalizedScoreString(score);
    }

    public void OnNextClick()
    {
        Singleton<GameManager>.Instance.SwitchActiveScene("Feedback", canvasGroup.Hide().WaitForCompletion());
    }
}

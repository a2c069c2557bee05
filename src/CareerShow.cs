/*
 * Animates one map card during matchmaking. The selected card settles near the centre with a scale
 * tween while its light overlay fades out. Every other card appears at a random spot, drifts up,
 * fades in and out, and shrinks. Timing, easing and scale values come from matchMakingController:
 * Awake copies them all, and each PlayDoTween re-reads the appear, show and disappear times, so
 * only those three pick up later changes. SetInfo fills the card and starts the animation.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using TMPro;

public class CareerShow : MonoBehaviour
{
    public MatchMakingController matchMakingController;

    public Image bgImage;
    public TextMeshProUGUI levelName;
    public Image countryImage;
    public Image lightImage;

    /// <summary>
    /// Reset to false at the start of each animation and set to true by OnComlete when the closing
    /// scale tween completes.
    /// </summary>
    public bool animatioinFinish;
    private bool _isSelected = false;
    private float _mapNormalMoveUpDistance = 0;
    private float _mapNormalMoveUpTime = 0;
    private Ease _mapNormalAppearEase;
    private float _mapNormalAppearTime = 0;
    private float _mapNormalShowTime = 0;
    private float _mapNormalDisappearTime = 0;
    private Vector3 _mapNormalDisappearScale;
    private Vector3 _mapSelectedScaleStart;
    private Vector3 _mapSelectedScaleEnd;
    private float _mapSelectedAnimationTime = 0;
    private float _mapSelectedLightTime = 0;

    void Awake()
    {
        _mapNormalMoveUpDistance = matchMakingController.mapNormalMoveUpDistance;
        _mapNormalMoveUpTime = matchMakingController.mapNormalMoveUpTime;

        _mapNormalAppearEase = matchMakingController.mapNormalAppearEase;
        _mapNormalAppearTime = matchMakingController.mapNormalAppearTime;
        _mapNormalShowTime = matchMakingController.mapNormalShowTime;
        _mapNormalDisappearTime = matchMakingController.mapNormalDisappearTime;
        _mapNormalDisappearScale = matchMakingController.mapNormalDisappearScale;

        _mapSelectedScaleStart = matchMakingController.mapSelectedScaleStart;
        _mapSelectedScaleEnd = matchMakingController.mapSelectedScaleEnd;
        _mapSelectedAnimationTime = matchMakingController.mapSelectedAnimationTime;
        _mapSelectedLightTime = matchMakingController.mapSelectedLightTime;
    }

    private void OnEnable()
    {
    }

    public void SetInfo(SceneConfig selectedScene,bool isSelected)
    {
        // A null scene returns early, so no animation plays and animatioinFinish keeps its last
        // value.
        if (selectedScene == null)
        {
            U2.Debugger.LogFormatColor("red", "selectedScene is null");
            return;
        }

        this._isSelected = isSelected;

        bgImage.sprite = selectedScene.sceneIcon;
        levelName.text = I2.Loc.ScriptLocalization.Get(selectedScene.sceneIds);
        // The flag image is shown only when the scene has a flag sprite; otherwise it is hidden.
        if (countryImage != null && selectedScene.NationalFlag != null)
        {
            countryImage.gameObject.SetActive(true);
            countryImage.sprite = selectedScene.NationalFlag;
        }
        else
        {
            countryImage.gameObject.SetActive(false);
        }

        PlayDoTween();
    }

    private void PlayDoTween()
    {
        animatioinFinish = false;
        //卡片出现
        if (this._isSelected)
        {
            transform.localPosition = new Vector3(0, 50, 0);
            transform.localScale = _mapSelectedScaleStart;

            // Selected cards are made fully opaque at once, including the light image, which then
            // fades to 0 over the light time.
            Graphic[] mCGraphic = gameObject.GetComponentsInChildren<Graphic>();
            for(int i = 0; i < mCGraphic.Length; i ++)
            {
                mCGraphic[i].color = new Color(1, 1, 1, 1);
            }

            lightImage.DOFade(0, _mapSelectedLightTime);
            transform.DOScale(_mapSelectedScaleEnd, _mapSelectedAnimationTime).OnStepComplete(OnComlete);

        }
        else
        {
            // Random.Range on ints excludes the upper bound, so x falls in -400..399 and y in
            // -200..139.
            int vx = UnityEngine.Random.Range(-400, 400);
            int vy = UnityEngine.Random.Range(-200, 140);
            transform.localPosition = new Vector3(vx, vy, 0);
            transform.DOBlendableLocalMoveBy(new Vector3(0, _mapNormalMoveUpDistance, 0), _mapNormalMoveUpTime, false);

            transform.localScale = new Vector3(1, 1, 1);
            Graphic[] mCGraphic = gameObject.GetComponentsInChildren<Graphic>();
            for (int i = 0; i < mCGraphic.Length; i++)
            {
                mCGraphic[i].color = new Color(1, 1, 1, 0);
            }

            // The light image stays transparent. Every other graphic fades in, then fades out
            // after a delay of show time plus appear time; for example, an appear time of 0.3 and
            // a show time of 1 start the fade-out at 1.3 seconds.
            for (int i = 0; i < mCGraphic.Length; i++)
            {
                if (mCGraphic[i] != lightImage)
                {
                    mCGraphic[i].DOFade(1, _mapNormalAppearTime).SetEase(_mapNormalAppearEase);
                    mCGraphic[i].DOFade(0, _mapNormalDisappearTime).SetDelay(_mapNormalShowTime + _mapNormalAppearTime);
                }
            }

            // The shrink uses the same delay and duration as the fade-out, so its completion marks
            // the end of the whole card animation.
            transform.DOScale(_mapNormalDisappearScale, _mapNormalDisappearTime).SetDelay(_mapNormalShowTime + _mapNormalAppearTime).OnStepComplete(OnComlete);

        }

        _mapNormalAppearTime = matchMakingController.mapNormalAppearTime;
        _mapNormalShowTime = matchMakingController.mapNormalShowTime;
        _mapNormalDisappearTime = matchMakingController.mapNormalDisappearTime;
    }

    private void OnComlete()
    {
        animatioinFinish = true;
    }

}

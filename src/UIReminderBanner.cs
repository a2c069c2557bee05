/*
 * Each time the banner is enabled, picks two or three distinct particle objects at random and
 * shows only those.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIReminderBanner : MonoBehaviour
{
    public GameObject splashBanner;
    public GameObject[] particles;

    List<bool> _randomIndex;
    int _hadCount;
    int _targetCount;

    public void PlayBannerAnimation()
    {
        if (splashBanner == null)
        {
            return;
        }
        // Toggling the object off and on re-runs OnEnable and so re-rolls the particles.
        gameObject.SetActive(false);
        gameObject.SetActive(true);
    }

    void OnEnable()
    {
        RandomShow();
    }

    void RandomShow()
    {
        _randomIndex = new List<bool>();
        for (int i = 0; i < particles.Length; i++)
        {
            _randomIndex.Add(false);
        }
        _hadCount = 0;
        // The integer overload excludes the upper bound, so the target is 2 or 3.
        _targetCount = Random.Range(2, 4);
        OpenOneRandomPoint();
    }

    void OpenOneRandomPoint()
    {
        if (_hadCount >= _targetCount)
        {
            return;
        }
        int a = Random.Range(0, particles.Length);
        // Repeated picks of an already chosen index do not count, so the recursion continues until
        // that many distinct particles are chosen.
        if (_randomIndex[a] != true)
        {
            _randomIndex[a] = true;
            _hadCount++;
        }
     
        if (_hadCount >= _targetCount)
        {
            ShowParticles();
        }
        else
        {
            OpenOneRandomPoint();
        }
    }

    void ShowParticles()
    {
        for (int i = 0; i < particles.Length; i++)
        {
            particles[i].gameObject.SetActive(false);
            if (_randomIndex[i])
            {
                particles[i].gameObject.SetActive(true);
            }
        }
    }
}

/*
 * Fires the questCompleted trigger on each listed animator in order, half a second apart; with
 * three animators the last one fires after one second.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Kvitky : MonoBehaviour
{
    public List<Animator> animators = new List<Animator>();

    public void Completed()
    {
        StartCoroutine(CompletedCoroutine());
    }

    IEnumerator CompletedCoroutine()
    {
        for (int i = 0; i < animators.Count; i++)
        {
            animators[i].SetTrigger("questCompleted");

            yield return new WaitForSeconds(0.5f);
        }
    }
}

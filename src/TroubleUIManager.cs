/*
 * Animates a fixed set of TroubleLine rows. Start caches each child of LineHolder together with
 * its world position, and those positions act as slots that rows move between. The methods here
 * never reorder the lines list, so every id is a row's original child index.
 */
using System.Collections.Generic;
using DG.Tweening;
using Cysharp.Threading.Tasks;
using UnityEngine;

public class TroubleUIManager : MonoBehaviour
{
    [SerializeField] private GameObject LineHolder;
    List<TroubleLine> lines;
    List<Vector3> poses;

    /// <summary>
    /// The lists are created here, so calling the other methods before Start has run fails on null
    /// lists.
    /// </summary>
    private async void Start()
    {
        lines = new List<TroubleLine>();
        poses = new List<Vector3>();
        for (int i = 0; i < LineHolder.transform.childCount; i++)
        {
            lines.Add(LineHolder.transform.GetChild(i).GetComponent<TroubleLine>());
            poses.Add(LineHolder.transform.GetChild(i).position);
        }
    }
    public void SetupTexts(List<string> t)
    {
        for (int i = 0; i < lines.Count; i++)
        {
            // t must have at least as many entries as there are rows. Numbers are shown starting
            // from 1.
            lines[i].Init((i+1).ToString(),t[i]);
        }
    }

    public void CrossLine(int id)
    {
        lines[id].CrossLine();
    }

    /// <summary>
    /// Needs at least six rows, because the removed row goes to slot 5 and is labelled 6. For id =
    /// 2, rows 3–5 move to slots 2–4 and are labelled 3–5. Only the removed row's move is awaited,
    /// and the other moves run for the same 1.5 s.
    /// </summary>
    public async UniTask RemoveLine(int id)
    {
        var line = lines[id].transform;
        lines[id].UpdateNum(6);
        for (int i = id+1; i < lines.Count; i++)
        {
            lines[i].UpdateNum(i);
            lines[i].transform.DOMove(poses[i-1],1.5f).SetEase(Ease.InOutBack);
        }
        await line.DOMove(poses[5],1.5f).SetEase(Ease.InOutBack).AsyncWaitForCompletion().AsUniTask();
    }

    /// <summary>
    /// Each row moves to the other's cached slot and takes the other's 1-based number. Only b's
    /// tween is awaited, and both tweens last 1.5 s.
    /// </summary>
    public async UniTask SwapLines(int a,int b)
    {
        var aLine = lines[a].transform;
        var bLine = lines[b].transform;
        lines[a].UpdateNum(b+1);
        lines[b].UpdateNum(a+1);
        aLine.DOMove(poses[b],1.5f).SetEase(Ease.InOutBack);
        await bLine.DOMove(poses[a],1.5f).SetEase(Ease.InOutBack).AsyncWaitForCompletion().AsUniTask();
    }
}

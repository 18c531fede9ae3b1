/*
 * Lets the player share a picture of one of two on-screen panels. Each button starts a coroutine
 * that cuts the panel's screen rectangle out of the rendered frame, saves it as a PNG in the
 * temporary cache, and passes the file with a subject and text to NativeShare.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.IO;
using UnityEngine.UI;

public class ShareManager : MonoBehaviour
{
    public Button bestTicketBtn;
    public Button scoreTicketBtn;
    private Texture2D ticket;
    public RectTransform bestTicket;
    public RectTransform scoreTicket;
    private string shareString = "https://play.google.com/store/apps/details?id=com.cydetor.pads";

    void Start()
    {
        bestTicketBtn.onClick.AddListener(BestScoreShare);
        scoreTicketBtn.onClick.AddListener(ScoreShare);
    }

    void BestScoreShare()
    {
        StartCoroutine(ScreenCaptureAndShare(bestTicket));
    }

    IEnumerator ScreenCaptureAndShare(RectTransform rect)
    {

        // ReadPixels needs the frame fully rendered, so the capture waits for the end of the
        // frame.
        yield return new WaitForEndOfFrame();

        Vector3[] corners = new Vector3[4];
        Vector3[] screenCorners = new Vector3[4];
        // GetWorldCorners fills the corners as bottom-left, top-left, top-right and bottom-right,
        // so corners 0 and 3 give the width and corners 0 and 2 give the height.
        rect.GetWorldCorners(corners);

        int i = 0;

        foreach(Vector3 pos in corners)
        {
            screenCorners[i] = Camera.main.WorldToScreenPoint(pos);
            i++;
        }

        int width = Convert.ToInt32(screenCorners[3].x - screenCorners[0].x);
        int height = Convert.ToInt32(screenCorners[2].y - screenCorners[0].y);

        Rect capturePoint = new Rect(screenCorners[0].x, screenCorners[0].y, width, height);

        ticket = new Texture2D(width, height, TextureFormat.RGB24, false);
        ticket.ReadPixels(capturePoint, 0, 0);
        ticket.Apply();

        // The file name is fixed, so each share overwrites the previous image.
        string filePath = Path.Combine(Application.temporaryCachePath, "pads.png");
        File.WriteAllBytes(filePath, ticket.EncodeToPNG());

        // The texture is not needed once encoded, and destroying it frees its memory.
        Destroy(ticket);

        new NativeShare().AddFile(filePath)
            .SetSubject("THE PADS GAME").SetText(shareString)
            .Share();
    }

    void ScoreShare()
    {
        StartCoroutine(ScreenCaptureAndShare(scoreTicket));
    }
}

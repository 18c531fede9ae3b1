/*
 * Saves and restores the board of pads to a binary file under the persistent data path, guarded by
 * the "SavedGame" player-preference flag. Save snapshots the scene into SavedGameboard and
 * SavedPad objects and writes them field by field. On start-up, if the flag is nonzero, Load reads
 * the file back in the same order. It then pushes the values into GameManager, ScoreManager, the
 * slot and pad objects, and the next and base pads. The pads and slots lists are parallel: entry i
 * of each belongs to the same board position, and both directions assume 24 positions.
 */
using System.Collections.Generic;
using UnityEngine;
using System.IO;
using System;

[Serializable]
class SavedGameboard
{

    public SavedPad[] savedPads;
    public SavedPad nextPad;
    public SavedPad basePad;
    /// <summary>
    /// freeSlots[i] true means slot i holds no pad, and savedPads[i] is then null.
    /// </summary>
    public bool[] freeSlots;
    public int score;
    public int level;
    public int yTarget;
    public int rTarget;
    public int gTarget;

}

[Serializable]
class SavedPad{

    public Pad.Color color;

    public bool[,] padMatrix;

    public bool specialPadBool;

}

public class Autosave : MonoBehaviour
{

    public static Autosave instance;
    private SavedGameboard savedGameboard;
    public List<GameObject> pads;
    public List<GameObject> slots;
    public GameObject basePad;
    public GameObject nextPad;

    void Awake()
    {

        if (instance == null)
        {

            instance = this;

        }
        else
        {

            Destroy(gameObject);

        }

        // The flag is 1 only after a complete Save, so a missing key or a 0 skips loading.
        if (PlayerPrefs.HasKey("SavedGame")&&PlayerPrefs.GetInt("SavedGame")!=0)
        {
            // Load runs a second later, after the scene's Awake and Start calls. GameManager.Start
            // sets gameStart to false, so an earlier load would leave the restored game flagged as
            // not started.
            Invoke("Load", 1.0F);
        }
    }

    public void Save()
    {
        // The flag is cleared before the file is rewritten and set again only after the flush and
        // close, so a save cut short leaves 0 and the next launch does not read a half-written
        // file.
        PlayerPrefs.SetInt("SavedGame",0);
        FileStream fileSaver = File.Create(Application.persistentDataPath + "/SavedGameboard.pad");
        CreateSavedGameboard();
        BinaryWriter writer = new BinaryWriter(fileSaver);
        WriteSavedGameboard(writer, savedGameboard);
        writer.Flush();
        fileSaver.Close();
        PlayerPrefs.SetInt("SavedGame", 1);

    }

    private void CreateSavedGameboard()
    {

        int i = 0;


        // The arrays are fixed at 24 positions, matching the loop in LoadSavedGameboard; a slots
        // list longer than 24 would overrun them.
        savedGameboard = new SavedGameboard { savedPads = new SavedPad[24], nextPad = new SavedPad() ,basePad=new SavedPad(),freeSlots=new bool[24]};

        savedGameboard.level = GameManager.instance.gameLevel;
        savedGameboard.score = ScoreManager.instance.score;
        savedGameboard.yTarget = GameManager.instance.yellowTarget;
        savedGameboard.rTarget = GameManager.instance.redTarget;
        savedGameboard.gTarget = GameManager.instance.greenTarget;



        // i counts slots in list order, so savedPads[i] and freeSlots[i] describe slots[i].
        foreach (GameObject item in slots)
        {

            if (item.GetComponent<Slot>().freeSlot)
            {


                savedGameboard.freeSlots[i] = true;
                savedGameboard.savedPads[i] = null;

            }
            else
            {

                savedGameboard.freeSlots[i] = false;
                GameObject pad = item.GetComponent<Slot>().pad;
                savedGameboard.savedPads[i] = new SavedPad();
                savedGameboard.savedPads[i].color = pad.GetComponent<Pad>().padColor;

                // The matrix is copied cell by cell into a new array, so later changes to the live
                // pad do not alter the snapshot.
                savedGameboard.savedPads[i].padMatrix = new bool[3, 3];


                for (int column = 0; column < 3; column++)
                {
                    for (int row = 0; row < 3; row++)
                    {
                        
                        savedGameboard.savedPads[i].padMatrix[row, column] = pad.GetComponent<Pad>().padMatrix[row, column];
                        
                    }
                }

                savedGameboard.savedPads[i].specialPadBool = pad.GetComponent<Pad>().specialPadBool;
            }
            i++;
        }



        // The next and base pads come from PadSpawner and are saved whole, never as null.
        savedGameboard.nextPad.color = PadSpawner.instance.nextPad.GetComponent<Pad>().padColor;
        savedGameboard.basePad.color = PadSpawner.instance.pad.GetComponent<Pad>().padColor;
        savedGameboard.nextPad.specialPadBool = PadSpawner.instance.nextPad.GetComponent<Pad>().specialPadBool;
        savedGameboard.basePad.specialPadBool = PadSpawner.instance.pad.GetComponent<Pad>().specialPadBool;
        savedGameboard.nextPad.padMatrix = new bool[3, 3];
        savedGameboard.basePad.padMatrix = new bool[3, 3];

        for(int column = 0; column < 3; column++)
        {

            for (int row = 0; row < 3; row++)
            {

                savedGameboard.nextPad.padMatrix[row, column] = PadSpawner.instance.nextPad.GetComponent<Pad>().padMatrix[row, column];
                savedGameboard.basePad.padMatrix[row, column] = PadSpawner.instance.pad.GetComponent<Pad>().padMatrix[row, column];
            }

        }
     
        
     }

    private void Load()
    {
        // If no file exists, nothing happens and the current board stays as it is.
        if (File.Exists(Application.persistentDataPath + "/SavedGameboard.pad"))
        {

            FileStream fileReader = File.Open(Application.persistentDataPath + "/SavedGameboard.pad",FileMode.Open);
            // Any read error, such as a file that ends early, closes the file and returns with the
            // scene untouched. Only a complete read reaches LoadSavedGameboard.
            try
            {
                savedGameboard = ReadSavedGameboard(new BinaryReader(fileReader));
            }
            catch (Exception)
            {
                fileReader.Close();
                return;
            }
            fileReader.Close();
            LoadSavedGameboard();
        }

    }

    /// <summary>
    /// The layout is five Int32 values (score, level, then the yellow, red and green targets), the
    /// freeSlots count and flags, the savedPads count and each pad, and then the next and base
    /// pads. ReadSavedGameboard reads in exactly this order, so any change here must be mirrored
    /// there.
    /// </summary>
    private static void WriteSavedGameboard(BinaryWriter writer, SavedGameboard board)
    {
        writer.Write(board.score);
        writer.Write(board.level);
        writer.Write(board.yTarget);
        writer.Write(board.rTarget);
        writer.Write(board.gTarget);

        writer.Write(board.freeSlots.Length);
        foreach (bool free in board.freeSlots)
        {
            writer.Write(free);
        }

        writer.Write(board.savedPads.Length);
        foreach (SavedPad pad in board.savedPads)
        {
            WriteSavedPad(writer, pad);
        }

        WriteSavedPad(writer, board.nextPad);
        WriteSavedPad(writer, board.basePad);
    }

    private static void WriteSavedPad(BinaryWriter writer, SavedPad pad)
    {
        // Each pad starts with a presence flag, so a null pad is a single false byte. Then come
        // the color as Int32, the special flag, a matrix-presence flag, the row and column counts,
        // and the cells row by row. For example, a 3×3 pad takes 1+4+1+1+4+4+9 = 24 bytes.
        writer.Write(pad != null);
        if (pad == null)
        {
            return;
        }

        writer.Write((int)pad.color);
        writer.Write(pad.specialPadBool);
        writer.Write(pad.padMatrix != null);
        if (pad.padMatrix == null)
        {
            return;
        }

        writer.Write(pad.padMatrix.GetLength(0));
        writer.Write(pad.padMatrix.GetLength(1));
        for (int row = 0; row < pad.padMatrix.GetLength(0); row++)
        {
            for (int column = 0; column < pad.padMatrix.GetLength(1); column++)
            {
                writer.Write(pad.padMatrix[row, column]);
            }
        }
    }

    private static SavedGameboard ReadSavedGameboard(BinaryReader reader)
    {
        SavedGameboard board = new SavedGameboard();
        board.score = reader.ReadInt32();
        board.level = reader.ReadInt32();
        board.yTarget = reader.ReadInt32();
        board.rTarget = reader.ReadInt32();
        board.gTarget = reader.ReadInt32();

        // Lengths come from the file, so the arrays take whatever size was saved rather than a
        // fixed 24.
        board.freeSlots = new bool[reader.ReadInt32()];
        for (int i = 0; i < board.freeSlots.Length; i++)
        {
            board.freeSlots[i] = reader.ReadBoolean();
        }

        board.savedPads = new SavedPad[reader.ReadInt32()];
        for (int i = 0; i < board.savedPads.Length; i++)
        {
            board.savedPads[i] = ReadSavedPad(reader);
        }

        board.nextPad = ReadSavedPad(reader);
        board.basePad = ReadSavedPad(reader);
        return board;
    }

    private static SavedPad ReadSavedPad(BinaryReader reader)
    {
        if (!reader.ReadBoolean())
        {
            return null;
        }

        SavedPad pad = new SavedPad();
        pad.color = (Pad.Color)reader.ReadInt32();
        pad.specialPadBool = reader.ReadBoolean();
        if (!reader.ReadBoolean())
        {
            return pad;
        }

        int rows = reader.ReadInt32();
        int columns = reader.ReadInt32();
        pad.padMatrix = new bool[rows, columns];
        for (int row = 0; row < rows; row++)
        {
            for (int column = 0; column < columns; column++)
            {
                pad.padMatrix[row, column] = reader.ReadBoolean();
            }
        }
        return pad;
    }

    /// <summary>
    /// Applies the snapshot to the scene. It reads nextPad, basePad and the first 24 entries
    /// without null checks, so it relies on a file written by Save.
    /// </summary>
    private void LoadSavedGameboard()
    {
        

        GameManager.instance.yellowTarget = savedGameboard.yTarget;
        GameManager.instance.redTarget = savedGameboard.rTarget;
        GameManager.instance.greenTarget = savedGameboard.gTarget;
        GameManager.instance.gameLevel = savedGameboard.level;
        ScoreManager.instance.score= savedGameboard.score;


        nextPad.GetComponent<Pad>().specialPadBool = savedGameboard.nextPad.specialPadBool;
        basePad.GetComponent<Pad>().specialPadBool = savedGameboard.basePad.specialPadBool;

        for (int i=0; i < 24; i++)
        {


            // A free position clears the slot and destroys the pad object at the same index of
            // pads.
            if (savedGameboard.freeSlots[i])
            {

                slots[i].GetComponent<Slot>().pad = null;
                Destroy(pads[i]);
                slots[i].GetComponent<Slot>().freeSlot = true;

            }
            else 
            {

                // The special flag is set before LoadPad receives the matrix and color, and the
                // next and base pads follow the same order.
                pads[i].GetComponent<Pad>().specialPadBool = savedGameboard.savedPads[i].specialPadBool;
                pads[i].GetComponent<Pad>().LoadPad(savedGameboard.savedPads[i].padMatrix, savedGameboard.savedPads[i].color);


            }


        }

        // From here GameOverManager starts checking the board, and Escape pauses instead of
        // quitting.
        GameManager.instance.gameStart = true;

        nextPad.GetComponent<Pad>().LoadPad(savedGameboard.nextPad.padMatrix,savedGameboard.nextPad.color);
        basePad.GetComponent<Pad>().LoadPad(savedGameboard.basePad.padMatrix,savedGameboard.basePad.color);

       




    }

    public void ResetAutosave()
    {
        // Only the flag is removed. The file stays on disk, but Awake checks the key first, so it
        // is not loaded at the next launch.
        PlayerPrefs.DeleteKey("SavedGame");
        GameManager.instance.gameStart=false;
    }
}

/*
 * Carousel for choosing a saved robot. index walks robotFiles plus one extra slot, index ==
 * robotFiles.Count, which stands for a new robot and shows the new button. Moving to a real robot
 * stores its name under "/robot select" and loads it through MainUI; moving to the extra slot
 * destroys "/Body" instead. Start fills the list from RobotObjSelectUI and opens NewRobotDlg when
 * there are no files.
 */
using UnityEngine;
using System.IO;
using System.Collections;
using System.Collections.Generic;

public class RobotSelectUI : MonoBehaviour
{
    public static RobotSelectUI Instance { get; private set; }

    private List<FileInfo> robotFiles;

    public Button3D previousBtn;
    public Button3D nextBtn;
    public Button3D delBtn;
    public Button3D newBtn;
    public Button3D playBtn;
    public Button3D editBtn;
    public GameObject backBtn;

    string robotSelect;

    /// <summary>
    /// Ranges from 0 to robotFiles.Count; the top value is the new-robot slot.
    /// </summary>
    int index;

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        ResetFiles();

        previousBtn.onClick += OnClickPrevious;
        nextBtn.onClick += OnClickNext;
        delBtn.onClick += OnClickDel;
        newBtn.onClick += delegate
        {
            NewRobotDlg.Instance.Show();
        };

        playBtn.onClick += OnClickPlay;
        editBtn.onClick += MainUI.Instance.OnClickStateButton;
        if (robotFiles.Count == 0)
        {
            NewRobotDlg.Instance.Show();
        }
        else
        {
            MainUI.Instance.LoadRobot(robotFiles[index].FullName, false);
            MainUI.Instance.SetState();
        }
    }

    public void Show(bool b)
    {
        enabled = b;
        previousBtn.Show(b);
        nextBtn.Show(b);
        delBtn.Show(b);
        // newBtn shows only on the new-robot slot when files exist. Edit and play follow its
        // active state, so newBtn.Show must run first.
        newBtn.Show(b && index == robotFiles.Count && robotFiles.Count > 0);

        editBtn.Show(b && !(newBtn.gameObject.active));
        playBtn.Show(b && !(newBtn.gameObject.active));
    }

    void ResetFiles()
    {
        index = 0;
        robotFiles = RobotObjSelectUI.Instance.GetRobotFiles();
        if (robotFiles.Count > 0)
        {
            robotSelect = RobotObjSelectUI.Instance.GetSelectRobot(robotFiles);
            
            //find the select robot index
            index = robotFiles.Count;
            // index starts at the new-robot slot, so a selection that is not in the list leaves
            // index there.
            for (int i = 0; i<robotFiles.Count; i++)
            {
                if (robotFiles[i].Name == robotSelect) index = i;
            }
        }
        else
        {
            // With no files OnClickNext returns at once, so index stays 0.
            OnClickNext(null);
        }
    }

    /// <summary>
    /// Wraps downward: from 0 it goes to the new-robot slot, not the last robot. Example: 3 files,
    /// index 0 becomes index 3.
    /// </summary>
    void OnClickPrevious(Button3D b)
    {
        if (robotFiles.Count == 0) return;

        index--;
        if (index < 0)
        {
            index = robotFiles.Count;
            if (GameObject.Find("/Body"))
            {
                Destroy(GameObject.Find("/Body"));
            }

            newBtn.Show(true);
            editBtn.Show(false);
            playBtn.Show(false);
            RobotAttribute.Instance.animation.Play("PentagonHide");
            return;
        }

        newBtn.Show(false);
        editBtn.Show(true);
        delBtn.Show(true);
        playBtn.Show(true);
        GameSave.Instance.WriteFile<string>("/robot select", robotFiles[index].Name);
        MainUI.Instance.LoadRobot(robotFiles[index].FullName, false);
        RobotAttribute.Instance.animation.Play("PentagonShow");
    }

    /// <summary>
    /// Rereads the files, then moves forward from the new-robot slot. OnClickNext wraps that to
    /// index 0, so the first robot is selected and loaded when any exist.
    /// </summary>
    public void SetIndex0()
    {
        ResetFiles();
        index = robotFiles.Count;
        OnClickNext(null);
    }

    void OnClickNext(Button3D b)
    {
        if (robotFiles.Count == 0) return;

        index++;
        // Example with 2 files: index 1 steps to 2, the new-robot slot. From 2 it steps to 3,
        // which exceeds the count and wraps to 0.
        if (index == robotFiles.Count)
        {
            if (GameObject.Find("/Body"))
            {
                Destroy(GameObject.Find("/Body"));
            }
            newBtn.Show(true);

            editBtn.Show(false);
            delBtn.Show(false);
            playBtn.Show(false);
            RobotAttribute.Instance.animation.Play("PentagonHide");
            return;
        }
        else if (index > robotFiles.Count)
        {
            index = 0;
        }

        newBtn.Show(false);
        editBtn.Show(true);
        delBtn.Show(true);
        playBtn.Show(true);
        GameSave.Instance.WriteFile<string>("/robot select", robotFiles[index].Name);
        MainUI.Instance.LoadRobot(robotFiles[index].FullName, false);
        RobotAttribute.Instance.animation.Play("PentagonShow");
    }

    void OnClickDel(Button3D b)
    {
        // Does nothing on the new-robot slot or when only one robot remains, so this path never
        // removes the last file.
        if (index >= robotFiles.Count || robotFiles.Count == 1) return;
        QuestionDlg.Instance.Show("Delete Robot", "Do you want to delete the robot?").cbOnOK = delegate
        {
            // ResetFiles recomputes index from the stored selection, then OnClickPrevious steps
            // back one from it and loads that robot or shows the new-robot slot.
            robotFiles[index].Delete();

            ResetFiles();
            OnClickPrevious(null);
        };
    }

    /// <summary>
    /// Points index at the new-robot slot, loads filename as a new robot and shows the robot
    /// controls. It then switches to edit mode after the next fixed update.
    /// </summary>
    public void NewRobot(string filename)
    {
        index = robotFiles.Count;
        MainUI.Instance.LoadRobot(filename, true);

        newBtn.Show(false);
        editBtn.Show(true);
        delBtn.Show(true);
        playBtn.Show(true);
        RobotAttribute.Instance.animation.Play("PentagonShow");

        StartCoroutine(IEnumeratorEdit());
    }

    /// <summary>
    /// Switches MainUI's state one fixed update after the load, not in the same frame.
    /// </summary>
    IEnumerator IEnumeratorEdit()
    {
        yield return new WaitForFixedUpdate();
        MainUI.Instance.OnClickStateButton(null);
    }

    /// <summary>
    /// On confirm, reloads the current file, or an empty name on the new-robot slot, discarding
    /// unsaved edits.
    /// </summary>
    void OnClickRecover(Button3D b)
    {
        QuestionDlg.Instance.Show("Reset Robot", "Do you want to discard all changes?").cbOnOK = delegate
        {
            if (index == robotFiles.Count)
            {
                MainUI.Instance.LoadRobot("", false);
            }
            else
            {
                MainUI.Instance.LoadRobot(robotFiles[index].FullName, false);
            }
        };
    }

    /// <summary>
    /// Replaces the entry for an existing robot, or appends one on the new-robot slot. Because that
    /// slot's index equals the old count, after appending index points at the added file and its
    /// name is stored as the selection.
    /// </summary>
    public void Save()
    {
        if (index < robotFiles.Count && robotFiles.Count > 0)
        {
            robotFiles[index] = new FileInfo(MainUI.Instance.SaveRobot());
        }
        else
        {
            robotFiles.Add(new FileInfo(MainUI.Instance.SaveRobot()));
        }
        GameSave.Instance.WriteFile<string>("/robot select", robotFiles[index].Name);
    }

    /// <summary>
    /// The coroutine waits for the next fixed update, then loads the "Game 1" scene additively.
    /// </summary>
    void OnClickPlay(Button3D b)
    {
        StartCoroutine(IEnumeratorPlay());
    }

    IEnumerator IEnumeratorPlay()
    {
        yield return new WaitForFixedUpdate();

        CrossScene.Instance.LoadLevelAdditive("Game 1");
    }
}

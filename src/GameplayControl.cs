/*
 * Runs a colour-sliding puzzle. An 18 by 18 board of Block objects carries a 6 by 6 start pattern
 * repeated 3 by 3, and its central 6 by 6 area is checked against a 6 by 6 grid of Cell objects.
 * InitMove, given a pressed block, collects that block's row and column. Move runs in every
 * LateUpdate, using the pointer position cached in Update: it picks a direction, drags the line
 * with wraparound, and on release snaps and tweens it, after which CheckWin tests the centre. Undo
 * and hint snapshots store colours by logical x, y, not by transform position.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using Newtonsoft.Json;

public class GameplayControl : MonoBehaviour
{
    /// <summary>
    /// Static handle assigned in Awake; it points to whichever instance ran Awake last.
    /// </summary>
    public static GameplayControl instance;

    public GameObject board;

    public GameObject miniBoard;

    /// <summary>
    /// All 324 board blocks, created once in Start. The list is never reordered; only each block's
    /// x, y and colorId change.
    /// </summary>
    public List<Block> listAllBlock;

    /// <summary>
    /// Maps keys made of "stage" plus a level number to stage file names, read from Resources in
    /// Awake.
    /// </summary>
    Dictionary<string, string> stageInfo;

    /// <summary>
    /// isWaitingMove means a block was pressed but no drag direction has been chosen yet; isMoving
    /// means a row or column is following the pointer.
    /// </summary>
    public bool isMoving, isWaitingMove;

    public bool isAutoMove;

    /// <summary>
    /// The 18 blocks sharing the pressed block's y, refilled by InitMove.
    /// </summary>
    public List<Block> listBlockMoveH;

    /// <summary>
    /// The 18 blocks sharing the pressed block's x, refilled by InitMove.
    /// </summary>
    public List<Block> listBlockMoveV;

    /// <summary>
    /// Refers to whichever of the two lists above Move picked, not a copy, so sorting it reorders
    /// that list too.
    /// </summary>
    public List<Block> listBlockMove;

    MoveDir moveDir;

    /// <summary>
    /// Stack of colour snapshots. Example: InitMove pushes S0, a counted move pushes S1, giving
    /// [S0, S1]. Undo then drops S1, restores S0 and removes it.
    /// </summary>
    public List<UndoModule> listUndo;

    /// <summary>
    /// Snapshot taken right after the player completes a hinted step; reset to null by
    /// StartNewGame.
    /// </summary>
    UndoModule hintUndo;

    int _moveCount;

    /// <summary>
    /// Assigning this also writes the value into the move text, so GameplayUI.instance must exist
    /// before StartNewGame runs.
    /// </summary>
    public int moveCount
    {
        get
        {
            return _moveCount;
        }
        set
        {
            _moveCount = value;

            GameplayUI.instance.tMove.text = value.ToString();
        }
    }

    /// <summary>
    /// True after a counted move, meaning the top of listUndo already equals the current board.
    /// InitMove then skips its snapshot, and Undo discards that top entry first.
    /// </summary>
    bool lastStepIsMove;

    /// <summary>
    /// Target colours indexed [column, row], filled from the stage solution.
    /// </summary>
    Cell[,] Cells = new Cell[6, 6];

    public SpriteRenderer hintDot;

    public Image iStageClear;

    private void Awake()
    {
        listUndo = new List<UndoModule>();

        Cells = new Cell[6, 6];

        LoadStageInfo();

        instance = this;
    }

    /// <summary>
    /// Instantiates row times col copies of the prefab around the parent's position, without
    /// parenting them or keeping references.
    /// </summary>
    void CreateBoard(GameObject prefap, GameObject parrent, int col, int row, float cellWidth, float cellHeight)
    {
        for (int i = 0; i < row; i++)
        {
            for (int j = 0; j < col; j++)
            {
                Instantiate(
                    prefap,
                    new Vector3(parrent.transform.position.x - col / 2f + cellWidth / 2 + i * cellWidth, parrent.transform.position.x - row / 2f + cellHeight / 2 + j * cellHeight, 0),
                    Quaternion.identity);
            }
        }
    }

    void LoadStageInfo()
    {
        TextAsset stageInfoData = Resources.Load("stageInfo") as TextAsset;

        // A missing stageInfo asset makes stageInfoData null, and reading its text then throws.
        stageInfo = JsonConvert.DeserializeObject<Dictionary<string, string>>(stageInfoData.text);
    }

    StageModule LoadStageData(int level)
    {
        // Level 3 reads the key "stage3"; a level with no key throws KeyNotFoundException.
        string path = "data/" + stageInfo["stage" + level];
        // Resources.Load takes paths without the file extension.
        path = path.Replace(".json", string.Empty);
        Debug.Log("Path la : " + path);
        TextAsset json = Resources.Load<TextAsset>(path);
        Debug.Log("Text la : " + json.text);
        // JsonUtility fills StageModule's public serializable fields by name.
        return JsonUtility.FromJson<StageModule>(json.text);
    }

    private void OnEnable()
    {
        iStageClear.gameObject.SetActive(false);
        // Unity calls OnEnable before Start, so on the first enable the board does not exist yet
        // and Start begins the game itself; later re-enables restart the level.
        if (inited)
        {
            StartNewGame();
        }
    }

    // Start is called before the first frame update
    void Start()
    {
        iTutorial.gameObject.SetActive(false);
        // Half alpha marks the hint and undo buttons as inactive; CreateUndo restores full alpha.
        bHint.image.color = new Color(1, 1, 1, 0.5f);
        bUndo.image.color = new Color(1, 1, 1, 0.5f);

        tempPos = new Vector3(0, 0, 0);
        listBlockMoveH = new List<Block>();
        listBlockMoveV = new List<Block>();
        listBlockMove = new List<Block>();
        listAllBlock = new List<Block>();

        int COL = 6, ROW = 6;
        float cellWidth = 0.3f, cellHeight = 0.3f;
        for(int i = 0; i < COL; i++)
        {
            for(int j = 0; j < ROW; j++)
            {
                // Cells are 0.3 units wide and centred on miniBoard: i runs left to right and j
                // top to bottom, so Cells[0,0] sits at (-0.75, +0.75) from the centre.
                GameObject tempCell = Instantiate(
                    GameDefine.instance.cellPrefap,
                    new Vector3(miniBoard.transform.position.x - COL * cellWidth / 2 + cellWidth / 2 + i * cellWidth, miniBoard.transform.position.y + ROW * cellHeight / 2 - cellHeight / 2 - j * cellHeight, 0),
                    Quaternion.identity);

                Cell temp = tempCell.GetComponent<Cell>();

                Cells[i, j] = temp;

                tempCell.transform.SetParent(miniBoard.transform);

                tempCell.name = "Cell_" + i + "_" + j;
            }
        }

        COL = 18;
        ROW = 18;
        cellWidth = 1f;
        cellHeight = 1f;
        for (int i = 0; i < COL; i++)
        {
            for (int j = 0; j < ROW; j++)
            {
                // COL / 2 is integer division (9), so block i = 0, j = 0 sits at (-8.5, +8.5) from
                // the board and block 17, 17 at (+8.5, -8.5); x counts left to right and y top to
                // bottom.
                GameObject temp = Instantiate(
                    GameDefine.instance.blockPrefap,
                    new Vector3(board.transform.position.x - COL / 2 + cellWidth / 2 + i * cellWidth, board.transform.position.y + ROW / 2 - cellHeight / 2 - j * cellHeight, 0),
                    Quaternion.identity);

                Block b = temp.GetComponent<Block>();
                // Row-major id: block (3, 2) gets 18 * 2 + 3 = 39.
                b.id = ROW * j + i;
                b.x = i;
                b.y = j;
                b.colorId = 0;

                listAllBlock.Add(b);

                temp.transform.SetParent(board.transform);

                temp.name = "Block_" + i + "_" + j;
            }
        }

        StartNewGame();

        inited = true;
    }

    StageModule md;

    public void StartNewGame()
    {
        hintCount = 0;
        hintDot.transform.position = new Vector3(20, 20, 0);
        hintUndo = null;
        // Also sets the move text through the moveCount setter.
        lastStepIsMove = false;
        moveCount = 0;

        GameplayUI.instance.tStage.text = GameManager.currentLevel.ToString();

        listUndo.Clear();

        listBlockMoveH.Clear();
        listBlockMoveV.Clear();
        listBlockMove.Clear();

        md = LoadStageData(GameManager.currentLevel);
        Debug.Log("Start level " + GameManager.currentLevel + " data  : " + md);

        // Entries are row-major: i = 7 gives col 1, row 1. A value of 1 selects color1 and any
        // other value color2; more than 36 entries would index outside Cells.
        for (int i = 0; i < md.solution.Count; i++)
        {
            int row = i / 6;
            int col = i % 6;

            Cells[col, row].colorID = md.solution[i] == 1 ? md.color1 : md.color2;
        }

        // Each start entry colours the nine blocks at x in {col, col+6, col+12} and y in {row,
        // row+6, row+12}. Colours are assigned by logical coordinates, so a restart needs no
        // repositioning. The scan covers all 324 blocks for each of the 36 entries.
        for (int i = 0; i < md.start.Count; i++)
        {
            int row = i / 6;
            int col = i % 6;

            for (int j = 0; j < listAllBlock.Count; j++)
            {
                Block b = listAllBlock[j];

                if (
                    (b.x == col && b.y == row) ||
                    (b.x == col && b.y == row + 6) ||
                    (b.x == col && b.y == row + 12)
                )
                {
                    b.colorId = md.start[i] == 1 ? md.color1 : md.color2;
                }

                if (
                    (b.x == col + 6 && b.y == row) ||
                    (b.x == col + 6 && b.y == row + 6) ||
                    (b.x == col + 6 && b.y == row + 12)
                )
                {
                    b.colorId = md.start[i] == 1 ? md.color1 : md.color2;
                }

                if (
                    (b.x == col + 12 && b.y == row) ||
                    (b.x == col + 12 && b.y == row + 6) ||
                    (b.x == col + 12 && b.y == row + 12)
                )
                {
                    b.colorId = md.start[i] == 1 ? md.color1 : md.color2;
                }
            }
        }

        GameManager.gameState = GameState.PLAYING;

        if (GameManager.currentLevel == 1)
        {
            ShowTutorialImage();
        }
    }

    public Image iTutorial;

    public void ShowTutorialImage()
    {
        iTutorial.gameObject.SetActive(true);
    }

    public void CloseTutorialImage()
    {
        iTutorial.gameObject.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
        // Cached here so that Move, which runs in LateUpdate, sees this frame's pointer in world
        // space.
        mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
    }

    private void LateUpdate()
    {
        Move();
    }

    Vector3 initMovePos, startMoveMousePos, tempPos, mousePos;

    /// <summary>
    /// Prepares a drag from the pressed block; Move then decides whether the row or the column
    /// follows the pointer.
    /// </summary>
    public void InitMove(Block block)
    {
        // Saves the pre-move board unless the last counted move already pushed it, which keeps the
        // stack free of consecutive duplicates.
        if (!lastStepIsMove)
        {
            CreateUndo();
        }

        // Lets the next tween completion schedule CheckWin again.
        checkWin = false;
        listBlockMoveH.Clear();
        listBlockMoveV.Clear();
        listBlockMove.Clear();

        for (int i = 0; i < listAllBlock.Count; i++)
        {
            Block b = listAllBlock[i];

            if (b.x == block.x)
            {
                listBlockMoveV.Add(b);
            }

            if (b.y == block.y)
            {
                listBlockMoveH.Add(b);
            }
        }
        
        initMovePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);

        isWaitingMove = true;
    }

    Vector3 mpTemp;

    bool checkWin;

    /// <summary>
    /// move and xem hướng nào
    /// </summary>
    void Move()
    {

        if (isWaitingMove)
        {
            mpTemp = mousePos;
            // The axis with the larger pointer travel since the press wins. With no travel or an
            // exact tie, both checks fail and the code keeps waiting.
            float xAbs = Mathf.Abs(mousePos.x - initMovePos.x);
            float yAbs = Mathf.Abs(mousePos.y - initMovePos.y);
            if (xAbs > 0)
            {
                if (xAbs > yAbs)
                {
                    moveDir = MoveDir.H;

                    listBlockMove = listBlockMoveH;

                    isWaitingMove = false;

                    isMoving = true;
                }
            }

            if (yAbs > 0)
            {
                if (yAbs > xAbs)
                {
                    moveDir = MoveDir.V;
                    
                    isWaitingMove = false;

                    listBlockMove = listBlockMoveV;

                    isMoving = true;
                }
            }
            
            // Offsets keep each block at a fixed distance from the pointer, so the line doesn't
            // jump to it.
            for(int i = 0; i < listBlockMove.Count; i++)
            {
                Block b = listBlockMove[i];
                b.offset = b.transform.position - mousePos;
            }

            // Releasing before a direction is chosen cancels the drag with nothing moved.
            if (Input.GetMouseButtonUp(0))
            {
                isWaitingMove = false;
            }
        }

        bool haveChange = false;

        if (isMoving)
        {
            for (int i = 0; i < listBlockMove.Count; i++)
            {
                Block b = listBlockMove[i];

                if (moveDir == MoveDir.H)
                {
                    // Worked wrap: a block pushed to x = 9.6 passes 9.5 (18 / 2 is integer 9), so
                    // it is moved 18 left to -8.4 and reappears at the opposite end. These
                    // horizontal limits don't include the board's x offset.
                    tempPos.x = mousePos.x + b.offset.x;
                    tempPos.y = b.transform.position.y;

                    b.transform.position = tempPos;

                    if (tempPos.x > 18 / 2 + 0.5f)
                    {
                        tempPos.x = tempPos.x - 18;
                        b.transform.position = tempPos;
                        b.offset = b.transform.position - mousePos;

                        // After a wrap, sorting by position and reindexing makes logical x follow
                        // visual order again; the wrapped block becomes x = 0.
                        listBlockMove.Sort(delegate (Block x, Block y)
                        {
                            return x.transform.position.x.CompareTo(y.transform.position.x);
                        });

                        UpdateBlockXY(listBlockMove, true);
                        haveChange = true;
                    }

                    if (tempPos.x < -18 / 2 - 0.5f)
                    {
                        tempPos.x = tempPos.x + 18;
                        b.transform.position = tempPos;
                        b.offset = b.transform.position - mousePos;

                        listBlockMove.Sort(delegate (Block x, Block y)
                        {
                            return x.transform.position.x.CompareTo(y.transform.position.x);
                        });

                        UpdateBlockXY(listBlockMove, true);
                        haveChange = true;
                    }
                }
                else
                {
                    tempPos.x = b.transform.position.x;
                    tempPos.y = mousePos.y + b.offset.y;
                    b.transform.position = tempPos;

                    // Vertical limits add the board's y, so they stay 9.5 units from the board
                    // centre.
                    if (tempPos.y > 18 / 2 + 0.5f + board.transform.position.y)
                    {
                        tempPos.y = tempPos.y - 18;
                        b.transform.position = tempPos;
                        b.offset = b.transform.position - mousePos;

                        listBlockMove.Sort(delegate (Block x, Block y)
                        {
                            return x.transform.position.y.CompareTo(y.transform.position.y);
                        });

                        // UpdateBlockXY with false assigns y = 17 - index, because lower positions
                        // are higher row numbers.
                        UpdateBlockXY(listBlockMove, false);
                        haveChange = true;
                    }

                    if (tempPos.y < -18 / 2 - 0.5f + board.transform.position.y)
                    {
                        tempPos.y = tempPos.y + 18;
                        b.transform.position = tempPos;
                        b.offset = b.transform.position - mousePos;

                        listBlockMove.Sort(delegate (Block x, Block y)
                        {
                            return x.transform.position.y.CompareTo(y.transform.position.y);
                        });

                        UpdateBlockXY(listBlockMove, false);
                        haveChange = true;
                    }
                }
            }

            // Release: settle coordinates, snap to cells, propagate colours, and record the move
            // if it counts.
            if (Input.GetMouseButtonUp(0))
            {
                isMoving = false;

                if (moveDir == MoveDir.V)
                {
                    listBlockMove.Sort(delegate (Block x, Block y)
                    {
                        return x.transform.position.y.CompareTo(y.transform.position.y);
                    });
                }
                else
                {
                    listBlockMove.Sort(delegate (Block x, Block y)
                    {
                        return x.transform.position.x.CompareTo(y.transform.position.x);
                    });
                }

                UpdateBlockXY(listBlockMove, moveDir == MoveDir.H);

                int COL = 18;
                int ROW = 18;
                float cellWidth = 1f;
                float cellHeight = 1f;

                for (int i = 0; i < listBlockMove.Count; i++)
                {
                    Block b = listBlockMove[i];

                    // Slot position for the block's current logical x, y, using the same formula
                    // as Start.
                    Vector3 destin = new Vector3(board.transform.position.x - COL / 2 + cellWidth / 2 + b.x * cellWidth, board.transform.position.y + ROW / 2 - cellHeight / 2 - b.y * cellHeight, 0);

                    if (moveDir == MoveDir.H)
                    {
                        // More than half a cell right of its slot means the block belongs in the
                        // next slot. For example, x = 17 at 0.6 past its slot becomes (17 + 1) %
                        // 18 = 0, and its destination becomes 8.5 + 1 - 18 = -8.5 from the board.
                        if ((b.transform.position.x - destin.x) > cellWidth / 2f)
                        {
                            destin.x = destin.x + cellWidth;
                            b.x = (b.x + 1) % 18;

                            // Only the rightmost block can pass the right end. It is shifted 18
                            // left before tweening so it slides in from the left.
                            if (i == listBlockMove.Count - 1)
                            {
                                Vector3 temp = b.transform.position;
                                temp.x -= 18;
                                b.transform.position = temp;

                                destin.x -= 18;
                                b.offset = b.transform.position - mousePos;
                            }
                        }
                        else if ((-b.transform.position.x + destin.x) > cellWidth / 2f)
                        {
                            destin.x = destin.x - cellWidth;
                            // Adding 17 mod 18 steps one slot left without going negative: 0
                            // becomes 17.
                            b.x = (b.x + 17) % 18;
                            if (i == 0)
                            {
                                Vector3 temp = b.transform.position;
                                temp.x += 18;
                                b.transform.position = temp;

                                destin.x += 18;

                                b.offset = b.transform.position - mousePos;
                            }
                        }
                    }
                    else
                    {
                        // Being above the slot means a smaller row number, because y counts top to
                        // bottom; (y + 17) % 18 turns row 0 into 17.
                        if ((b.transform.position.y - destin.y) > cellHeight / 2f)
                        {
                            destin.y = destin.y + cellHeight;
                            b.y = (b.y + 17) % 18;

                            // The list is sorted by ascending position, so the last block is the
                            // topmost and wraps to the bottom.
                            if (i == listBlockMove.Count - 1)
                            {
                                Vector3 temp = b.transform.position;
                                temp.y -= 18;
                                b.transform.position = temp;

                                destin.y -= 18;
                                b.offset = b.transform.position - mousePos;
                            }
                        }
                        else if ((-b.transform.position.y + destin.y) > cellHeight / 2f)
                        {
                            destin.y = destin.y - cellHeight;
                            b.y = (b.y + 1) % 18;
                            if (i == 0)
                            {
                                Vector3 temp = b.transform.position;
                                temp.y += 18;
                                b.transform.position = temp;

                                destin.y += 18;

                                b.offset = b.transform.position - mousePos;
                            }
                        }
                    }

                    // All moved blocks settle in 0.2 s. The first completed tween sets checkWin,
                    // so CheckWin is invoked once, 0.2 s later.
                    b.transform.DOMove(destin, 0.2f).SetEase(Ease.OutBack).OnComplete(() =>
                    {
                        if (!checkWin)
                        {
                            checkWin = true;
                            Invoke("CheckWin", 0.2f);
                        }
                    });
                }

                // Copies each moved block's colour to the blocks exactly 6 cells away across the
                // drag axis (rows y ± 6 for a row drag, columns x ± 6 for a column drag). Those
                // neighbours change colour without moving.
                for (int i = 0; i < listBlockMove.Count; i++)
                {
                    Block b = listBlockMove[i];

                    for(int k = 0; k < listAllBlock.Count; k++)
                    {
                        Block c = listAllBlock[k];

                        if (moveDir == MoveDir.H && c.x == b.x)
                        {
                            if (c.y == b.y - 6 || c.y == b.y + 6)
                            {
                                c.colorId = b.colorId;
                            }
                        }

                        if (moveDir == MoveDir.V && c.y == b.y)
                        {
                            if (c.x == b.x - 6 || c.x == b.x + 6)
                            {
                                c.colorId = b.colorId;
                            }
                        }
                    }
                }

                Vector3 p = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                // Drags under 0.5 units from the press are not counted or snapshotted.
                if (Vector3.Distance(p, initMovePos) >= 0.5f)
                {
                    moveCount++;
                    lastStepIsMove = true;
                    CreateUndo();
                }
            }
        }

        // haveChange is set only by a wrap during this frame, so the move sound plays each time a
        // block wraps.
        if (haveChange)
        {
            Debug.Log("HaveChange");
            AudioManager.instance.PlaySound(AudioClipType.SE_Move);
        }
    }


    /// <summary>
    /// Runs after the snap tweens end. It rebuilds logical coordinates from the final positions,
    /// checks progress on any active hint, then compares the central area with the target.
    /// </summary>
    void CheckWin()
    {
        if (moveDir == MoveDir.H)
        {
            listBlockMove.Sort(delegate (Block x, Block y)
            {
                return x.transform.position.x.CompareTo(y.transform.position.x);
            });
            UpdateBlockXY(listBlockMove, true);
        }
        else
        {
            listBlockMove.Sort(delegate (Block x, Block y)
            {
                return x.transform.position.y.CompareTo(y.transform.position.y);
            });
            UpdateBlockXY(listBlockMove, false);
        }

        if (isHinting)
        {
            // The hinted step counts as followed if the step's start block finished within 0.1
            // units of the recorded end position. Raising numHint lets HintCoroutine show the next
            // step.
            float d = Vector3.Distance(startBlock.transform.position, endBlockPos);
            Debug.Log("Distance = " + d);
            if (d <= 0.1f)
            {
                numHint++;
                CreateHintUndo();
                hintCount++;
            }
            else
            {
                // Otherwise, colours are rewound by coordinate to the last completed hint step, or
                // to the oldest undo snapshot if no hint step was completed yet.
                if (hintUndo != null)
                {
                    for (int i = 0; i < listAllBlock.Count; i++)
                    {
                        Block b = listAllBlock[i];
                        b.colorId = hintUndo.Values[b.x, b.y];
                    }
                }
                else
                {
                    UndoModule undo = listUndo[0];
                    for (int i = 0; i < listAllBlock.Count; i++)
                    {
                        Block b = listAllBlock[i];
                        b.colorId = undo.Values[b.x, b.y];
                    }
                }

                // Blocks may have moved, so the blocks now at the stored coordinates become the
                // hint endpoints.
                startBlock = GetBlock((int)startBlockXY.x, (int)startBlockXY.y);
                endBlock = GetBlock((int)endBlockXY.x, (int)endBlockXY.y);
            }
        }

        bool win = true;
        for (int i = 0; i < listAllBlock.Count; i++)
        {
            Block b = listAllBlock[i];

            // Only blocks in x and y 6 to 11 are compared, each against Cells[x - 6, y - 6]; any
            // mismatch ends the scan.
            if (b.x >= 6 && b.y >= 6 && b.x < 12 && b.y < 12)
            {
                if (Cells[b.x - 6, b.y - 6].colorID != b.colorId)
                {
                    win = false;
                    break;
                }
            }
        }

        if (win)
        {
            Debug.Log("Chien Thang");
            GameManager.gameState = GameState.WIN;
            // The stage-clear image grows from zero height over 1 s, and the win popup follows 1.5
            // s later.
            iStageClear.transform.localScale = new Vector3(1, 0, 1);
            AudioManager.instance.PlayMusic(AudioClipType.SE_Clear);
            iStageClear.gameObject.SetActive(true);
            iStageClear.transform.DOScaleY(1, 1).SetEase(Ease.OutBack).OnComplete(() =>
            {
                Invoke("ShowWinPopup", 1.5f);
            });
        }

        canClickMove = true;
    }

    void ShowWinPopup()
    {
        iStageClear.gameObject.SetActive(false);
        AudioManager.instance.PlayMusic(AudioClipType.BGM_Result);
        GameplayUI.instance.popupWin.gameObject.SetActive(true);
    }

    /// <summary>
    /// Expects the list sorted by ascending position. Horizontally, x becomes the index;
    /// vertically, y = 17 - index, so of 18 blocks the lowest gets y = 17 and the highest y = 0.
    /// </summary>
    void UpdateBlockXY(List<Block> list, bool isUpdateX)
    {
        for (int i = 0; i < list.Count; i++)
        {
            if (isUpdateX)
            {
                list[i].x = i;
            }
            else
            {
                list[i].y = 17 - i;
            }
        }
    }

    /// <summary>
    /// Linear scan of all 324 blocks; returns null when no block has those coordinates, for example
    /// when x or y is outside 0 to 17.
    /// </summary>
    Block GetBlock(int x, int y)
    {
        for (int i = 0; i < listAllBlock.Count; i++)
        {
            Block b = listAllBlock[i];

            if (b.x == x && b.y == y)
            {
                return b;
            }
        }

        return null;
    }

    /// <summary>
    /// Returns the smallest position on the drag axis minus 1, or the largest plus 1. An empty list
    /// returns the sentinels adjusted: 999 for min, -999 for max.
    /// </summary>
    float GetFirstPos(List<Block> list, MoveDir mvDir, bool isGetMin)
    {
        float res = 1000;
        float maxRes = -1000;

        for (int i = 0; i < list.Count; i++)
        {
            Block b = list[i];

            if (mvDir == MoveDir.H)
            {
                if (b.transform.position.x < res)
                {
                    res = b.transform.position.x;
                }
                if (b.transform.position.x > maxRes)
                {
                    maxRes = b.transform.position.x;
                }
            }

            if (mvDir == MoveDir.V)
            {
                if (b.transform.position.y < res)
                {
                    res = b.transform.position.y;
                }

                if (b.transform.position.y > maxRes)
                {
                    maxRes = b.transform.position.y;
                }
            }
        }

        return isGetMin ? res - 1 : maxRes + 1;
    }

    public bool canClickMove = true;

    /// <summary>
    /// Hint targets are kept as coordinates and a position so CheckWin can judge and refetch them
    /// after blocks move.
    /// </summary>
    Vector3 endBlockPos = new Vector3(0, 0, 0);
    Vector2 startBlockXY = new Vector2(0, 0);
    Vector2 endBlockXY = new Vector2(0, 0);

    void OnEndMove()
    {
        canClickMove = true;
    }

    public void Replay()
    {
        AudioManager.instance.PlaySound(AudioClipType.SE_Enter);
        StartNewGame();
    }

    /// <summary>
    /// Pushes the current colours indexed by logical [x, y]; a 324-block board fills the 18 by 18
    /// array.
    /// </summary>
    void CreateUndo()
    {

        UndoModule module = new UndoModule();
        listUndo.Add(module);

        for (int i = 0; i < listAllBlock.Count; i++)
        {
            Block b = listAllBlock[i];

            module.Values[b.x, b.y] = b.colorId;
        }

        if (bUndo.image.color.a < 1)
        {
            bUndo.image.color = new Color(1, 1, 1, 1f);
        }
    }

    public Button bUndo;

    /// <summary>
    /// Restores colours only, by coordinate; block positions stay as they are.
    /// </summary>
    public void Undo()
    {
        if (GameManager.gameState != GameState.PLAYING)
        {
            return;
        }

        AudioManager.instance.PlaySound(AudioClipType.SE_Enter);

        Debug.Log("ListUndoCount : " + listUndo.Count);

        // After a counted move, the top snapshot is the current board, so it is discarded and the
        // one beneath is restored.
        if (lastStepIsMove)
        {
            listUndo.RemoveAt(listUndo.Count - 1);
        }

        if (listUndo.Count > 0)
        {
            Debug.Log("Undo");

            UndoModule undo = listUndo[listUndo.Count - 1];

            for (int i = 0; i < listAllBlock.Count; i++)
            {
                Block b = listAllBlock[i];
                b.colorId = undo.Values[b.x, b.y];
            }

            // The restored snapshot is popped. Clearing lastStepIsMove makes the next InitMove
            // push the current board again.
            listUndo.Remove(undo);

            lastStepIsMove = false;

            if (listUndo.Count == 0)
            {
                bUndo.image.color = new Color(1, 1, 1, 0.5f);
            }
        }
        else
        {
             bUndo.image.color = new Color(1, 1, 1, 0.5f);
        }
    }

    public void RequestHintAd()
    {
        if (GameManager.gameState != GameState.PLAYING)
        {
            return;
        }

        // Asks the current Android activity to run its Java PlayVideo method through JNI; this
        // only works in an Android player.
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                jo.Call("PlayVideo");
            }
        }
    }

    /// <summary>
    /// Number of stage steps already completed through hints; the next hint starts from
    /// md.steps[hintCount].
    /// </summary>
    int hintCount = 0;

    public Button bReplay, bHint;

    bool inited;

    bool isHinting;

    /// <summary>
    /// Rewinds to the last completed hint step and clears undo history. With no such step, it
    /// restarts the level if any move was counted. It then animates the next remaining steps.
    /// </summary>
    public void Hint()
    {
        AudioManager.instance.PlaySound(AudioClipType.SE_Enter);

        if (hintUndo != null)
        {
            Debug.Log("Undo last hint ");
            for (int i = 0; i < listAllBlock.Count; i++)
            {
                Block b = listAllBlock[i];
                b.colorId = hintUndo.Values[b.x, b.y];
            }

            listUndo.Clear();
            lastStepIsMove = false;

        }
        else
        {
            Debug.Log("Undo startGame ");
            if (moveCount > 0)
            {
                StartNewGame();
            }
        }

        if (hintCount < md.steps.Count)
        {
            // Stops any earlier hint coroutine, along with any other coroutine on this component,
            // before starting a fresh one.
            StopAllCoroutines();
            StartCoroutine(HintCoroutine(hintCount));
        }
    }

    void CreateHintUndo()
    {
        hintUndo = new UndoModule();

        for (int i = 0; i < listAllBlock.Count; i++)
        {
            Block b = listAllBlock[i];

            hintUndo.Values[b.x, b.y] = b.colorId;
        }
    }

    Block startBlock, endBlock;

    int numHint;
    /// <summary>
    /// Shows up to two consecutive steps from _hintCount. It polls every 0.1 s and switches to the
    /// next step when CheckWin raises numHint.
    /// </summary>
    IEnumerator HintCoroutine(int _hintCount)
    {
        isHinting = true;
        WaitForSeconds wfs = new WaitForSeconds(0.1f);
        int lastNumHint = -1;
        numHint = 0;
        while (numHint < 2)
        {
            if (lastNumHint != numHint)
            {
                lastNumHint = numHint;

                // Runs out of stage steps: hides the dot and stops hinting.
                if (_hintCount + numHint >= md.steps.Count)
                {
                    hintDot.transform.DOKill();
                    hintDot.transform.position = new Vector3(20, 20, 0);
                    isHinting = false;
                    yield break;
                }

                HintStepModule step = md.steps[_hintCount + numHint];

                switch (step.direction)
                {
                    case "up":
                        // Row and column values are offset by 5, so 1 addresses index 6, the first
                        // line of the central area. For example, "up", column 2, 3 positions goes
                        // from (7, 11) to (7, 8).
                        startBlock = GetBlock(5 + step.column, 11);
                        endBlock = GetBlock(5 + step.column, 11 - step.positions);
                        break;

                    case "down":
                        startBlock = GetBlock(5 + step.column, 6);
                        endBlock = GetBlock(5 + step.column, 6 + step.positions);
                        break;

                    case "right":
                        startBlock = GetBlock(6, 5 + step.row);
                        endBlock = GetBlock(6 + step.positions, 5 + step.row);
                        break;

                    case "left":
                        startBlock = GetBlock(11, 5 + step.row);
                        endBlock = GetBlock(11 - step.positions, 5 + step.row);
                        break;
                }

                if (startBlock != null && endBlock != null)
                {
                    startBlockXY = new Vector2(startBlock.x, startBlock.y);
                    endBlockXY = new Vector2(endBlock.x, endBlock.y);
                    endBlockPos = endBlock.transform.position;


                    hintDot.transform.DOKill();

                    hintDot.transform.position = startBlock.transform.position;
                    // The dot slides from start to end every second, restarting endlessly until
                    // the next DOKill.
                    hintDot.transform.DOMove(endBlock.transform.position, 1).SetLoops(-1, LoopType.Restart);
                }
            }

            yield return wfs;


        }

        // After two followed steps, the dot is parked at (20, 20) and hinting ends.
        hintDot.transform.DOKill();

        hintDot.transform.position = new Vector3(20, 20, 0);

        isHinting = false;
    }

    public void Pause()
    {
    }
}

/// <summary>
/// Stage data read from JSON: two colour ids plus 36-entry row-major patterns where 1 means color1
/// and any other value color2.
/// </summary>
[Serializable]
public class StageModule
{
    public int color1;

    public int color2;

    public List<int> solution;

    public List<int> start;

    /// <summary>
    /// Ordered solution moves; hints walk them in order using hintCount.
    /// </summary>
    public List<HintStepModule> steps;
}

[Serializable]
public class HintStepModule
{
    /// <summary>
    /// One of "up", "down", "right" or "left"; row is used for left and right, column for up and
    /// down.
    /// </summary>
    public string direction;

    public int positions;

    public int row;

    public int column;
}

[Serializable]
public class UndoModule
{

    /// <summary>
    /// colorId per board block indexed [x, y], always 18 by 18.
    /// </summary>
    public int [,] Values;

    public UndoModule()
    {
        Values = new int[18, 18];
    }
}

/// <summary>
/// H drags a row along x; V drags a column along y.
/// </summary>
public enum MoveDir
{
    H,
    V
}

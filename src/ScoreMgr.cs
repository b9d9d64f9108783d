/*
 * A singleton that holds the current and best score and announces each change through Send; the
 * best score is also saved through LocalSave and read back by Init.
 */
using UnityEngine;

public class ScoreMgr : Singleton<ScoreMgr> {

    private int m_score;
    private int m_bestScore;

    public int Score {
        get { return m_score; }
        set
        {
            // Listeners get the change and the new total, e.g. going from 40 to 55 sends 15 and
            // 55.
            int changeValue = value - m_score;
            m_score = value;

            Send.SendMsg(SendType.ScoreChange, new object[] { changeValue, m_score });
        }
    }

    public int BestScore {
        get { return m_bestScore; }
        set
        {
            m_bestScore = value;

            // 存储
            LocalSave.SetInt(TaskType.BestScore, value);
            Send.SendMsg(SendType.TaskValueChange, new object[] { TaskType.BestScore });
        }
    }

    public void Init() {
        m_bestScore = LocalSave.GetInt(TaskType.BestScore, 0);
    }

    public void Clear() {
    }
}

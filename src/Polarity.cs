/// <summary>
/// 极性：玩家、磁场和磁块共用
/// </summary>
public enum Polarity { N = 0, S = 1 }

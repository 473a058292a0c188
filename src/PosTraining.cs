using System.Collections.Generic;

/// <summary>
/// The position training screen (its view is not part of this code): the grades picked in
/// BatchSelectUI are handed to it.
/// </summary>
public class PosTraining : UIRootControl
{
    public List<int> batchSelectQualityList;
    public bool b_isBatchSelected;
}

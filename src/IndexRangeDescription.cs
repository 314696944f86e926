/// <summary>
/// Serializable record of an index span, given as a first index and a count, tagged with a category
/// string and an equip slot; the public fields hold the serialized data and the properties read
/// them.
/// </summary>
[System.Serializable]
public class IndexRangeDescription
{
  public int _firstIndex;
  public int _indexCount;
  public string _category = string.Empty;
  public EquipSlot _equipSlot = EquipSlot.Invalid;

  public IndexRangeDescription(int firstIndex, int indexCount, string category, EquipSlot equipSlot)
  {
    this._firstIndex = firstIndex;
    this._indexCount = indexCount;
    this._category = category;
    this._equipSlot = equipSlot;
  }

  public int FirstIndex => this._firstIndex;

  public int IndexCount => this._indexCount;

  public string Category => this._category;

  public EquipSlot EquipSlot => this._equipSlot;

  /// <summary>
  /// Grows the span without moving its start; for example, first 0 with count 6 plus 3 gives count
  /// 9, covering 0 to 8.
  /// </summary>
  public void AddIndexCount(int amount) => this._indexCount += amount;
}

/*
 * Holds download, rating and tag stats for one user-made level. SetData sends the level id and tag
 * count to Database along with this object, and UpdateData parses the reply rows and asks
 * UserLevelsMenu to refresh the entry at the index SetData stored.
 */
using UnityEngine;
using System;

public class UserLevelData
{
  /// <summary>
  /// Stays -1 until UpdateData parses a rating.
  /// </summary>
  private float rating = -1f;
  private int[] tags = new int[2];
  private int downloads;
  private int index;
  private WWWForm form;
  private string[] rawRows;
  private string rawInfo = string.Empty;

  public float Rating
  {
    get
    {
      return this.rating;
    }
    set
    {
      this.rating = value;
    }
  }

  public int Tag1
  {
    get
    {
      return this.tags[0];
    }
    set
    {
      this.tags[0] = value;
    }
  }

  public int Tag2
  {
    get
    {
      return this.tags[1];
    }
    set
    {
      this.tags[1] = value;
    }
  }

  public int Downloads
  {
    get
    {
      return this.downloads;
    }
    set
    {
      this.downloads = value;
    }
  }

  public void SetData(string _levelID, int _index)
  {
    // An empty id or "0" sends no request and leaves the index unchanged.
    if (_levelID == string.Empty || _levelID == "0")
      return;
    this.index = _index;
    this.form = new WWWForm();
    this.form.AddField("level_id", _levelID);
    this.form.AddField("num_tags", GlobalData.NUMBER_OF_TAGS);
    Database.Instance.GetLevelStats(this, this.form);
  }

  public void UpdateData(string _rawInfo)
  {
    this.rawInfo = _rawInfo;
    // Reply rows are read in the fixed order downloads, rating, tag 1, tag 2; fewer than four rows
    // throws.
    this.rawRows = this.rawInfo.Split("\n"[0]);
    this.downloads = HandleData.StringToInt(this.downloads, this.rawRows[0]);
    this.rating = HandleData.StringToFloat(this.rating, this.rawRows[1]);
    this.tags[0] = HandleData.StringToInt(this.tags[0], this.rawRows[2]);
    this.tags[1] = HandleData.StringToInt(this.tags[1], this.rawRows[3]);
    // Uses the index saved by SetData, so SetData must run first.
    MenuManager.Instance.GetComponent<UserLevelsMenu>().UpdateData(this.index);
  }
}

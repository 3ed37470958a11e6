/*
 * Parses a newline-separated server record into a level's identifiers, name, download count,
 * rating, two tag values and level body, then builds a thumbnail from that body. The constructor
 * reads rows 0 to 6 by fixed position and joins every remaining row back together as the level
 * data. RatedLevel sends this level's id with the current user name to the database.
 */
using UnityEngine;
using System;

public class ServerLevel
{
  private string levelID = string.Empty;
  private string userID = string.Empty;
  private string levelName = string.Empty;
  private string levelData = string.Empty;
  private string rawData = string.Empty;

  private int iter;
  private string[] rawRows;
  private int[] tags = new int[]{0, 1};
  private float rating;
  private int downloads;
  private Texture2D thumb;
  private bool levelRated;
  private WWWForm form;

  public ServerLevel(string _rawData)
  {
    rawData = _rawData;
    // "\n"[0] is the newline char; the record must have at least seven rows or the fixed reads
    // below throw.
    rawRows = rawData.Split("\n"[0]);
    levelID = rawRows[0];
    userID = rawRows[1];
    levelName = rawRows[2];
    downloads = HandleData.StringToInt(downloads, rawRows[3]);
    rating = HandleData.StringToFloat(rating, rawRows[4]);
    tags[0] = HandleData.StringToInt(tags[0], rawRows[5]);
    tags[1] = HandleData.StringToInt(tags[1], rawRows[6]);
    // Rows from 7 on are rejoined with newlines but no trailing one, e.g. rows 7 and 8 "x" and "y"
    // give "x\ny".
    iter = 7;
    while (iter < rawRows.Length)
    {
      levelData += rawRows[iter];
      if (iter < rawRows.Length - 1)
        levelData += "\n";
      ++iter;
    }
    // Runs after levelData is complete because the thumbnail is built from it.
    InitThumb();
  }

  public string LevelID
  {
    get
    {
      return levelID;
    }
  }

  public string UserID
  {
    get
    {
      return userID;
    }
  }

  public string LevelName
  {
    get
    {
      return levelName;
    }
  }

  public string LevelData
  {
    get
    {
      return levelData;
    }
  }

  public float Rating
  {
    get
    {
      return rating;
    }
  }

  public int[] Tags
  {
    get
    {
      return tags;
    }
  }

  public int Downloads
  {
    get
    {
      return downloads;
    }
  }

  public Texture2D Thumb
  {
    get
    {
      return thumb;
    }
  }

  public bool LevelRated
  {
    get
    {
      return levelRated;
    }
    set
    {
      levelRated = value;
    }
  }

  public void InitThumb()
  {
    // Fetches only once; later calls keep the existing texture.
    if (thumb == null)
      thumb = GameManager.Instance.ThumbnailSystem.GetThumbnail(levelData, true, false);
  }

  public void RatedLevel()
  {
    // A new form is built on every call, so fields never accumulate across requests.
    this.form = new WWWForm();
    this.form.AddField("level_id", this.levelID);
    this.form.AddField("user_id", HandleData.UserName);
    Database.Instance.GetRatedLevel(this.form);
  }
}

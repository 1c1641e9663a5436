/*
 * Maps the model string a receiver reports to a model index by exact comparison against a fixed
 * table, and supplies brand-specific display strings. The static accessors read from an instance
 * registered through SetInstance, so that call must come before msgBoxTitle or selMdlError, or
 * _instance is null when they dereference it.
 */
#region Using directives

using System.Collections.Generic;
using System.Windows.Forms;

#endregion

namespace SydaTo
{
  public class AvrBrandElement {
  protected string BRAND_NAME = "Ralralix";
  protected string MSGBOX_TITLE = "MultEQ Pro RALRALIX RECEIVER";
  protected string SELECT_LIST = "RALRALIX AVR-X4100, AVR-X5200, AVR-X7200";
  protected string SELECT_ERROR = "AVR-X4100, AVR-X5200, AVR-X7200";

  /// <summary>
  /// Every key ends with a carriage return, so input must keep that terminator to match; several
  /// regional keys share one index.
  /// </summary>
  protected BrandMdlTbl[] modelTbl = new BrandMdlTbl[]
  {
    new BrandMdlTbl("SYMOAVR-X7200WUSA\r",		EnumModelIndex.AVRX7200),
    new BrandMdlTbl("SYMOAVR-X7200WEUR\r", 		EnumModelIndex.AVRX7200),
    new BrandMdlTbl("SYMOAVR-X7200WCHI\r", 		EnumModelIndex.AVRX7200),
    new BrandMdlTbl("SYMOAVR-X7200WJPN\r", 		EnumModelIndex.AVRX7200),
    new BrandMdlTbl("SYMOAVR-X5200WUSA\r",		EnumModelIndex.AVRX5200),
    new BrandMdlTbl("SYMOAVR-X5200WEUR\r", 		EnumModelIndex.AVRX5200),
    new BrandMdlTbl("SYMOAVR-X5200WCHI\r", 		EnumModelIndex.AVRX5200),
    new BrandMdlTbl("SYMOAVR-X4100WUSA\r",		EnumModelIndex.AVRX4100),
    new BrandMdlTbl("SYMOAVR-X4100WEUR\r", 		EnumModelIndex.AVRX4100),
    new BrandMdlTbl("SYMOAVR-X4100WCHI\r", 		EnumModelIndex.AVRX4100),
    new BrandMdlTbl("SYMOAVR-X4100WJPN\r", 		EnumModelIndex.AVRX4100),
  };
  
  private static AvrBrandElement _instance;
  private int i;

  /// <summary>
  /// Replaces any previously registered instance; the static accessors read whichever was set last.
  /// </summary>
  internal static void SetInstance( AvrBrandElement instance )
  {
    _instance = instance;
  }

  // dmCONFIG Select Brand List display
  public string brandName()     { return BRAND_NAME; }
  public string selListName()   { return SELECT_LIST; }
  public static string msgBoxTitle()  { return _instance.MSGBOX_TITLE; }
  public static string selMdlError()  { return _instance.SELECT_ERROR; }

  // どの機種名かを判断し、対応するインデックスを戻す

  /// <summary>
  /// ブランド別認識機種判定
  /// </summary>
  public EnumModelIndex JudgeModelInfo( string model )
  {
    // Returns the first exact, case-sensitive match: "SYMOAVR-X5200WEUR\r" yields AVRX5200, while
    // the same text without "\r" falls through to NONE.
    for( i = 0; i < modelTbl.GetLength(0); i++ )
    {
      if( model == modelTbl[i].brand_model ) return modelTbl[i].index;
    }

    // ここに来たらモデル名は判別不能
    return EnumModelIndex.NONE;
  }

  public struct BrandMdlTbl
  {
    public string brand_model;
    public EnumModelIndex index;
        
    public BrandMdlTbl( string tmp_brand_model, EnumModelIndex tmp_index )
    {
      brand_model = tmp_brand_model;
      index = tmp_index;
    }
  }
  }
}

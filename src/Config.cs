/*
 * Maps fixed keys to the labels shown for finishing places and end-of-hand penalties; GetText
 * returns the label for one key.
 */
using System.Collections.Generic;

/// <summary>
/// The texts shown on the table, by key.
/// </summary>
public static class Config
{
    private static readonly Dictionary<string, string> Texts = new Dictionary<string, string>
    {
        { "TLMN_NHAT", "Nhất" },
        { "TLMN_NHI", "Nhì" },
        { "TLMN_BA", "Ba" },
        { "TLMN_BET", "Bét" },
        { "TLMN_CONG", "Cóng" },
        { "TLMN_TOI_TRANG", "Tới trắng" },
        { "TLMN_THOI_2", "Thối 2" },
        { "TLMN_THOI_TU_QUY", "Thối tứ quý" },
        { "TLMN_THOI_DOI_THONG", "Thối đôi thông" }
    };

    public static string GetText(string key)
    {
        // An unknown key throws KeyNotFoundException from the dictionary indexer; there is no
        // fallback text.
        return Texts[key];
    }
}

namespace DorteTor.Data
{
    /// <summary>
    /// Row indexes of tb_Definedvalue.
    /// </summary>
    public enum eDefinedvalue
    {
        GradeShopCoin_Type = 8,
    }
}

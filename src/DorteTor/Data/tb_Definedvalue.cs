using System.Collections.Generic;

namespace DorteTor.Data
{
    /// <summary>
    /// Single defined values (eDefinedvalue); what Field1/Field2 hold depends on the row.
    /// </summary>
    public class tb_Definedvalue : TableRecord
    {
        public int Field1;
        public int Field2;

        public static IEnumerable<tb_Definedvalue> Objects => TableData.Instance.Table<tb_Definedvalue>().Values;
    }
}

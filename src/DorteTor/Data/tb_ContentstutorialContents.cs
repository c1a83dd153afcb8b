/*
 * A story line of a contents tutorial, with a lookup that gathers all lines of one tutorial type
 * sorted by Index.
 */
using System.Collections.Generic;
using System.Linq;

namespace DorteTor.Data
{
    public class tb_ContentstutorialContents : TableRecord
    {
        public int ContentsType;
        public int StoryId;
        public string NpcAni;
        public int NpcFace;

        public static class Manager
        {
            /// <summary>
            /// The story lines of one contents tutorial, in order.
            /// </summary>
            public static List<tb_ContentstutorialContents> GetContents(int contentsType)
            {
                // A type with no rows gives an empty list; Index order sets the line order.
                return TableData.Instance.Table<tb_ContentstutorialContents>().Values
                    .Where(x => x.ContentsType == contentsType).OrderBy(x => x.Index).ToList();
            }
        }
    }
}

/*
 * Keeps a collection of images in the order set by a comparer: it finds where one new item should
 * be inserted and sorts a range in place. Each entry point stores its comparer in one shared
 * static field that the recursive helpers read. A call therefore replaces the comparer seen by the
 * Comparer property and by every later call. GetInsertIndex binary-searches an already sorted
 * collection, while MaterialSort handles short ranges directly and hands longer ones to a
 * recursive quicksort.
 */
namespace Exporter.MainUICollection
{
    internal static class MaterialSortManager
    {
        public static IMaterialComparer Comparer
        {
            get
            {
                return m_Comparer;
            }
        }

        /// <summary>
        /// The search spans the whole collection; on an empty one the range is 0 to -1, so the
        /// result is 0.
        /// </summary>
        internal static int GetInsertIndex(JALNOTIAImageCollection Collection, JALNOTIAImage InsertItem, IMaterialComparer comparer)
        {
            m_Comparer = comparer;
            return MaterialSort(Collection, InsertItem, 0, Collection.Count - 1);
        }

        /// <summary>
        /// Recursive binary search returning a position from LowIndex to HighIndex + 1; a tie goes
        /// left, so the new item lands before equal items. Example: for 1, 3, 5 and a new 3, the
        /// middle 3 ties, the range narrows to index 0, 3 is greater than 1, and the result is 1.
        /// </summary>
        private static int MaterialSort(JALNOTIAImageCollection Collection, JALNOTIAImage InsertItem, int LowIndex, int HighIndex)
        {
            // With no comparer set, the item is appended at the end.
            if (Comparer == null)
            {
                return Collection.Count;
            }

            if (LowIndex > HighIndex)
            {
                return LowIndex;
            }

            if (LowIndex == HighIndex)
            {
                if (Comparer.Compare(InsertItem, Collection[(HighIndex + LowIndex) / 2]) <= 0)
                {
                    return LowIndex;
                }
                return HighIndex + 1;
            }

            if (Comparer.Compare(InsertItem, Collection[(HighIndex + LowIndex) / 2]) <= 0)
            {
                return MaterialSort(Collection, InsertItem, LowIndex, (HighIndex + LowIndex) / 2 - 1);
            }
            else
            {
                return MaterialSort(Collection, InsertItem, (HighIndex + LowIndex) / 2 + 1, HighIndex);
            }
        }

        public static void MaterialSort(JALNOTIAImageCollection Collection, IMaterialComparer comparer, int LowIndex, int HighIndex)
        {
            m_Comparer = comparer;
            if (HighIndex <= LowIndex)
            {
                return;
            }

            // A two-item range is put in order with at most one swap instead of a partition.
            if (HighIndex == LowIndex + 1 && Comparer.Compare(Collection[LowIndex], Collection[HighIndex]) > 0)
            {
                Swap(LowIndex, HighIndex, Collection);
                return;
            }

            myQuickSort(Collection, LowIndex, HighIndex);
        }

        private static void Swap(int LIndex, int RIndex, JALNOTIAImageCollection Collection)
        {
            JALNOTIAImage tmpimg = null;
            tmpimg = Collection[LIndex];
            Collection[LIndex] = Collection[RIndex];
            Collection[RIndex] = tmpimg;
        }

        private static void myQuickSort(JALNOTIAImageCollection Collection, int LowIndex, int HighIndex)
        {

            if (LowIndex < HighIndex)
            {
                int q = Partition(Collection, LowIndex, HighIndex);
                myQuickSort(Collection, LowIndex, q - 1);
                myQuickSort(Collection, q + 1, HighIndex);
            }
        }

        /// <summary>
        /// The pivot is the first item of the range and moves with each swap, always sitting at
        /// LowIndex or HighIndex. When the two meet it is in its final place, with no greater items
        /// to its left and no smaller ones to its right, and that index is returned.
        /// </summary>
        private static int Partition(JALNOTIAImageCollection Collection, int LowIndex, int HighIndex)
        {
            JALNOTIAImage Pivot = Collection[LowIndex];
            while (LowIndex < HighIndex)
            {
                //move HighIndex
                while (LowIndex < HighIndex && Comparer.Compare(Collection[HighIndex], Pivot) >= 0) HighIndex--;
                if (LowIndex != HighIndex)
                {
                    Swap(LowIndex, HighIndex, Collection);
                    LowIndex++;
                }

                //move LowIndex
                while (LowIndex < HighIndex && Comparer.Compare(Collection[LowIndex], Pivot) <= 0) LowIndex++;
                if (LowIndex != HighIndex)
                {
                    Swap(LowIndex, HighIndex, Collection);
                    HighIndex--;
                }
            }

            return LowIndex;
        }

        /**
		 *  ソート用のComparerをセットする
		 *  ソートのキーは、ユーザーの操作によって変更
		 */
        internal static void SetCurrentComparer(IMaterialComparer comparer)
        {
            m_Comparer = comparer;
        }

        /// <summary>
        /// Shared by all methods and replaced by each call to GetInsertIndex, MaterialSort or
        /// SetCurrentComparer.
        /// </summary>
        private static IMaterialComparer m_Comparer;
    }
}

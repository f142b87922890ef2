// Stand-in for EnhancedUI.EnhancedScroller, a paid asset that no registry serves: a working
// replacement written from its callers. Every data index gets a cell (a copy of the prefab, kept
// for reuse on later reloads) under the container, named after its data index; nothing scrolls by
// itself, so LinearVelocity stays 0.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace EnhancedUI.EnhancedScroller
{
    public interface IEnhancedScrollerDelegate
    {
        int GetNumberOfCells(EnhancedScroller scroller);
        float GetCellViewSize(EnhancedScroller scroller, int dataIndex);
        EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex);
    }

    public class EnhancedScrollerCellView : MonoBehaviour
    {
        public int dataIndex;
        public int cellIndex;

        public virtual void RefreshCellView()
        {
        }
    }

    public class EnhancedScroller : MonoBehaviour
    {
        public enum TweenType
        {
            immediate,
            linear,
            easeInQuad,
            easeOutQuad
        }

        IEnhancedScrollerDelegate source;
        readonly List<EnhancedScrollerCellView> active = new List<EnhancedScrollerCellView>();
        readonly List<(EnhancedScrollerCellView prefab, EnhancedScrollerCellView cell)> pool = new List<(EnhancedScrollerCellView, EnhancedScrollerCellView)>();
        readonly List<(EnhancedScrollerCellView prefab, EnhancedScrollerCellView cell)> used = new List<(EnhancedScrollerCellView, EnhancedScrollerCellView)>();
        /// <summary>The parent of the cells.</summary>
        public Transform container;
        public float ScrollPosition { get; set; }

        public float LinearVelocity
        {
            // Always 0 in this stub; the asset reports the scroller's real scroll velocity.
            get { return 0f; }
        }

        public IEnhancedScrollerDelegate Delegate
        {
            get { return source; }
            set
            {
                source = value;
                ReloadData();
            }
        }

        public EnhancedScrollerCellView GetCellView(EnhancedScrollerCellView cellPrefab)
        {
            int i = pool.FindIndex(p => p.prefab == cellPrefab);
            EnhancedScrollerCellView cell;
            if (i >= 0)
            {
                cell = pool[i].cell;
                pool.RemoveAt(i);
            }
            else
            {
                cell = Instantiate(cellPrefab, container ?? transform);
            }
            used.Add((cellPrefab, cell));
            return cell;
        }

        public void ReloadData()
        {
            foreach (var u in used)
            {
                u.cell.gameObject.SetActive(false);
                pool.Add(u);
            }
            used.Clear();
            active.Clear();
            if (source == null)
                return;
            int count = source.GetNumberOfCells(this);
            // This stub makes a cell for every data index, while the asset only makes cells for
            // the visible range.
            for (int i = 0; i < count; i++)
            {
                EnhancedScrollerCellView cell = source.GetCellView(this, i, i);
                cell.dataIndex = i;
                cell.cellIndex = i;
                cell.gameObject.name = i.ToString();
                cell.transform.SetParent(container ?? transform);
                cell.gameObject.SetActive(true);
                active.Add(cell);
            }
        }

        public void RefreshActiveCellViews()
        {
            foreach (EnhancedScrollerCellView cell in active.ToArray())
                cell.RefreshCellView();
        }

        /// <summary>Centres the cell: the scroll position becomes the summed size of the cells before it.</summary>
        public void JumpToDataIndex(int dataIndex, float scrollerOffset = 0, float cellOffset = 0, bool useSpacing = true, TweenType tweenType = TweenType.immediate, float tweenTime = 0f, Action jumpComplete = null)
        {
            float position = 0;
            if (source != null)
            {
                int count = source.GetNumberOfCells(this);
                for (int i = 0; i < dataIndex && i < count; i++)
                    position += source.GetCellViewSize(this, i);
            }
            // This stub ignores the offsets, the spacing flag and the tween arguments, jumping at
            // once and calling jumpComplete right away; the asset applies the offsets and can
            // tween.
            ScrollPosition = position;
            jumpComplete?.Invoke();
        }
    }
}

/*
 * Hides a developer panel that opens after ten clicks on a trigger and offers a button that calls
 * DoublesDots on the grid.
 */
using UnityEngine;

namespace net.priririx.lines2k {
    public class UIDeveloperPanel : MonoBehaviour {
        [SerializeField] private RectTransform developerPanel;

        [SerializeField] private Assets.Scripts.Synonia.Grid.Grid grid;

        private int countClickOpenDeveloperPanel;

        public void ClickForOpenDeveloperPanel() {
            // For example, clicks one to nine only count up, and the tenth opens the panel and
            // resets the count to zero.
            countClickOpenDeveloperPanel++;
            if(countClickOpenDeveloperPanel >= 10) {
                countClickOpenDeveloperPanel = 0;
                developerPanel.gameObject.SetActive(true);
            }
        }

        public void ClickHideDeveloperPanel() {
            countClickOpenDeveloperPanel = 0;
            developerPanel.gameObject.SetActive(false);
        }

        public void ClickDoublesDots() {
            grid.DoublesDots();
        }
    }
}

/*
 * A display-only copy of the tile visuals for animations: a number on a round and an optional
 * star, with no input handling or skin lookup. Numbers are shortened with K or М suffixes, and the
 * text is scaled by its length.
 */
using UnityEngine;

namespace Assets.Scripts.Synonia.Grid
{
    public class GridItemAnimation : MonoBehaviour
    {
        [SerializeField] private GameObject _roundGameObject;
        [SerializeField] private GameObject _numberGameObject;
        [SerializeField] private GameObject _starGameObject;
        private bool _star;
        /// <summary>
        /// Starts from the serialized value; only the setter refreshes the visuals.
        /// </summary>
        [SerializeField] private int _number;

        public GameObject RoundGameObject
        {
            get { return _roundGameObject; }
        }

        public GameObject StarGameObject
        {
            get { return _starGameObject; }
        }

        public GameObject NumberGameObject
        {
            get { return _numberGameObject; }
        }

        public bool Star
        {
            get { return _star; }
            set
            {
                _star = value;
                if (_star)
                {
                    _starGameObject.SetActive(true);
                }
                else
                {
                    _starGameObject.SetActive(false);
                }
            }
        }

        public int Number
        {
            get { return _number; }
            set
            {
                _number = value;
                // Zero hides the number and the round, the same way an empty tile does.
                if (Number == 0)
                {
                    _numberGameObject.SetActive(false);
                    _roundGameObject.SetActive(false);
                    return;
                }

                _numberGameObject.SetActive(true);
                _roundGameObject.SetActive(true);
                _numberGameObject.GetComponent<TextMesh>().text = ConvertNumberToSystem(_number);
                // Three-character labels such as 999 or 12K scale to 0.7, four-character ones such
                // as 123K scale to 0.5, and all others to 1.
                if (_numberGameObject.GetComponent<TextMesh>().text.Length == 3)
                {
                    _numberGameObject.transform.localScale = new Vector3(0.7f, 0.7f, 1f);
                }
                else if (_numberGameObject.GetComponent<TextMesh>().text.Length == 4)
                {
                    _numberGameObject.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
                }
                else
                {
                    _numberGameObject.transform.localScale = new Vector3(1f, 1f, 1f);
                }
            }
        }

        /// <summary>
        /// Keeps only the leading digits, truncating rather than rounding: 1999 gives 1K, 12345
        /// gives 12K, 123456 gives 123K and 1234567 gives 1М. Values under 1000, negatives
        /// included, and values from 1,000,000,000 up are printed in full.
        /// </summary>
        private string ConvertNumberToSystem(int number)
        {
            if (number < 1000)
            {
                return number.ToString();
            }
            else if (number < 10000)
            {
                return number.ToString()[0] + "K";
            }
            else if (number < 100000)
            {
                return number.ToString()[0] + "" + number.ToString()[1] + "K";
            }
            else if (number < 1000000)
            {
                return number.ToString()[0] + "" + number.ToString()[1] + "" + number.ToString()[2] + "K";
            }
            else if (number < 10000000)
            {
                return number.ToString()[0] + "М";
            }
            else if (number < 100000000)
            {
                return number.ToString()[0] + "" + number.ToString()[1]  + "М";
            }
            else if (number < 1000000000)
            {
                return number.ToString()[0]+ "" + number.ToString()[1] + "" + number.ToString()[2] + "М";
            }

            return number.ToString();
        }
    }
}

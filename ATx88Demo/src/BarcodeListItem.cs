/*
 * Holds one scanned barcode for display in a list: its value, barcode type, code ID, the index it
 * was given, and a read count that Update raises.
 */
using System;
using com.draderio.lib.module.barcode.types;


namespace ATx88Demo
{
    public class BarcodeListItem
    {
        private string m_strBarcode;

        private BarcodeType m_Type;

        private string m_CodeId;

        private int m_nCount;

        private int m_nIndex;

        /**
         * @brief Constructor
         */
        public BarcodeListItem() {
            m_strBarcode = string.Empty;
            m_Type = BarcodeType.UNKNOWN;
            m_CodeId = string.Empty;
            m_nCount = 0;
            m_nIndex = 0;
        }

        /**
         * @brief Constructor
         * @param type
         * @param codeId
         * @param barcode
         * @param index
         */
        public BarcodeListItem(BarcodeType type, string codeId, string barcode, int index) {
            // An item built from a read starts at Count 1, while the parameterless constructor
            // starts at 0 with empty strings and UNKNOWN type.
            m_strBarcode = barcode;
            m_Type = type;
            m_CodeId = codeId;
            m_nCount = 1;
            m_nIndex = index;
        }

        public BarcodeType BarcodeType {
            get { return m_Type; }
        }

        public string Barcode {
            get { return m_strBarcode; }
        }

        public string CodeID {
            get { return m_CodeId; }
        }

        public int Count {
            get { return m_nCount; }
        }

        public int Index {
            get { return m_nIndex; }
        }

        /// <summary>
        /// Adds one to the count and leaves every other field as set; for example, an item
        /// constructed with a barcode and then updated twice reports Count 3.
        /// </summary>
        public void Update() {
            m_nCount++;
        }

        public override string ToString() {
            return string.Format("[{0}], {1}, {2}, {3}", m_strBarcode, m_Type.ToString(), m_CodeId, m_nCount.ToString());
        }
    }
}

namespace GrapeCity.Documents.OpenType {
    internal class BaseTable : TableBase {
        private readonly BaseTable.BaseAxis horizontalAxis;
        private readonly BaseTable.BaseAxis verticalAxis;

        internal unsafe BaseTable(byte* data) {
            int horizontalOffset = BigEndian.ReadUInt16AsInt32(data + 4);
            int verticalOffset = BigEndian.ReadUInt16AsInt32(data + 6);
            if (horizontalOffset != 0) {
                this.horizontalAxis = new BaseTable.BaseAxis(data + horizontalOffset);
            }
            if (verticalOffset != 0) {
                this.verticalAxis = new BaseTable.BaseAxis(data + verticalOffset);
            }
        }

        /// <summary>
        /// gets the horizontal axis table. it can be null.
        /// </summary>
        public BaseTable.BaseAxis HorizontalAxis {
            get { return this.horizontalAxis; }
        }

        /// <summary>
        /// gets the vertical axis table. it can be null.
        /// </summary>
        public BaseTable.BaseAxis VerticalAxis {
            get { return this.verticalAxis; }
        }

        public class BaseAxis {
            private GrapeCity.Documents.Text.BaselineTag[] baselineTags;
            private BaseTable.BaseScript[] scripts;

            internal unsafe BaseAxis(byte* data) {
                int offset = BigEndian.ReadUInt16AsInt32(data);
                if (offset != 0) {
                    this.ReadBaselineTags(data + offset);
                }
                this.ReadScripts(data + BigEndian.ReadUInt16AsInt32(data + 2));
            }

            /// <summary>
            /// gets an array of baseline tags for the font.
            /// </summary>
            public GrapeCity.Documents.Text.BaselineTag[] BaselineTags {
                get { return this.baselineTags; }
            }

            public BaseTable.BaseScript[] Scripts {
                get { return this.scripts; }
            }

            private unsafe void ReadBaselineTags(byte* ptr) {
                int count = BigEndian.ReadUInt16AsInt32(ptr);
                this.baselineTags = new GrapeCity.Documents.Text.BaselineTag[count];

                ptr += 2;

                for (int idx = 0; idx < count; idx++) {
                    this.baselineTags[idx] = OpenTypeTags.GetBaseline(BigEndian.ReadUInt32(ptr));
                    ptr += 4;
                }
            }

            private unsafe void ReadScripts(byte* ptr) {
                int count = BigEndian.ReadUInt16AsInt32(ptr);
                this.scripts = new BaseTable.BaseScript[count];

                byte* buf = ptr;
                ptr += 2;

                for (int idx = 0; idx < count; idx++) {
                    this.scripts[idx] = new BaseTable.BaseScript(ref ptr, buf);
                }
            }
        }

        public class BaseScript {
            private readonly GrapeCity.Documents.Text.ScriptTag scriptTag;
            private BaseTable.BaseValues baseValues;
            private BaseTable.MinMax2 defaultMinMax;
            private BaseTable.BaseLangSysRecord[] langSysRecords;

            internal unsafe BaseScript(ref byte* data, byte* buf) {
                this.scriptTag = OpenTypeTags.GetScript(BigEndian.ReadUInt32(data));
                this.ReadScriptTable(buf + BigEndian.ReadUInt16AsInt32(data + 4));

                data += 6;
            }

            /// <summary>
            /// gets the tag of a writing system.
            /// </summary>
            public GrapeCity.Documents.Text.ScriptTag ScriptTag {
                get { return this.scriptTag; }
            }

            /// <summary>
            /// gets the base values table for the script. it can be null.
            /// </summary>
            public BaseTable.BaseValues BaseValues {
                get { return this.baseValues; }
            }

            /// <summary>
            /// gets the default min/max table for the script. it can be null.
            /// </summary>
            public BaseTable.MinMax2 DefaultMinMax {
                get { return this.defaultMinMax; }
            }

            /// <summary>
            /// gets the array of language system records defined for the script.
            /// </summary>
            public BaseTable.BaseLangSysRecord[] LangSysRecords {
                get { return this.langSysRecords; }
            }

            private unsafe void ReadScriptTable(byte* data) {
                int offset = BigEndian.ReadUInt16AsInt32(data);
                if (offset != 0) {
                    this.baseValues = new BaseTable.BaseValues(data + offset);
                }

                offset = BigEndian.ReadUInt16AsInt32(data + 2);
                if (offset != 0) {
                    this.defaultMinMax = new BaseTable.MinMax2(data + offset);
                }

                int count = BigEndian.ReadUInt16AsInt32(data + 4);
                this.langSysRecords = new BaseTable.BaseLangSysRecord[count];

                if (count > 0) {
                    byte* buf = data;

                    data += 6;

                    for (int idx = 0; idx < count; idx++) {
                        this.langSysRecords[idx] = new BaseTable.BaseLangSysRecord(ref data, buf);
                    }
                }
            }
        }

        public class BaseValues {
            private readonly int defaultIndex;
            private readonly BaseTable.BaseCoord[] baseCoords;

            internal unsafe BaseValues(byte* data) {
                this.defaultIndex = BigEndian.ReadUInt16AsInt32(data);

                int count = BigEndian.ReadUInt16AsInt32(data + 2);
                this.baseCoords = new BaseTable.BaseCoord[count];

                byte* buf = data;

                data += 4;

                for (int idx = 0; idx < count; idx++) {
                    this.baseCoords[idx] = new BaseTable.BaseCoord(buf + BigEndian.ReadUInt16AsInt32(data));
                    data += 2;
                }
            }

            /// <summary>
            /// gets the index of the default baseline for the script.
            /// </summary>
            public int DefaultIndex {
                get { return this.defaultIndex; }
            }

            /// <summary>
            /// gets an array of base coordinates. each element of this array
            /// corresponds to a baseline tag in the BaselineTags array.
            /// </summary>
            public BaseTable.BaseCoord[] BaseCoords {
                get { return this.baseCoords; }
            }
        }

        public class BaseLangSysRecord {
            private readonly GrapeCity.Documents.Text.LangSysTag langSysTag;
            private readonly BaseTable.MinMax2 minMax;

            internal unsafe BaseLangSysRecord(ref byte* data, byte* buf) {
                this.langSysTag = OpenTypeTags.GetLangSys(BigEndian.ReadUInt32(data));
                this.minMax = new BaseTable.MinMax2(buf + BigEndian.ReadUInt16AsInt32(data + 4));

                data += 6;
            }

            public GrapeCity.Documents.Text.LangSysTag LangSysTag {
                get { return this.langSysTag; }
            }

            /// <summary>
            /// gets the min/max table for the language system record.
            /// </summary>
            public BaseTable.MinMax2 MinMax {
                get { return this.minMax; }
            }
        }

        /// <summary>
        /// represents a min/max table.
        /// </summary>
        public class MinMax2 {
            private readonly BaseTable.BaseCoord minCoord;
            private readonly BaseTable.BaseCoord maxCoord;
            private readonly BaseTable.FeatureMinMaxRecord[] featureMinMaxRecords;

            internal unsafe MinMax2(byte* data) {
                int offset = BigEndian.ReadUInt16AsInt32(data);
                if (offset != 0) {
                    this.minCoord = new BaseTable.BaseCoord(data + offset);
                }

                offset = BigEndian.ReadUInt16AsInt32(data + 2);
                if (offset != 0) {
                    this.maxCoord = new BaseTable.BaseCoord(data + offset);
                }

                int count = BigEndian.ReadUInt16AsInt32(data + 4);
                this.featureMinMaxRecords = new BaseTable.FeatureMinMaxRecord[count];

                if (count > 0) {
                    byte* buf = data;

                    data += 6;

                    for (int idx = 0; idx < count; idx++) {
                        this.featureMinMaxRecords[idx] = new BaseTable.FeatureMinMaxRecord(ref data, buf);
                    }
                }
            }

            /// <summary>
            /// gets the minimum extent coordinate. it can be null.
            /// </summary>
            public BaseTable.BaseCoord MinCoord {
                get { return this.minCoord; }
            }

            /// <summary>
            /// gets the maximum extent coordinate. it can be null.
            /// </summary>
            public BaseTable.BaseCoord MaxCoord {
                get { return this.maxCoord; }
            }

            /// <summary>
            /// gets an array of feature min/max records. each element of the array is a
            /// record for a different feature.
            /// </summary>
            public BaseTable.FeatureMinMaxRecord[] FeatureMinMaxRecords {
                get { return this.featureMinMaxRecords; }
            }
        }

        public class FeatureMinMaxRecord {
            private readonly GrapeCity.Documents.Text.FeatureTag featureTag;
            private readonly BaseTable.BaseCoord minCoord;
            private readonly BaseTable.BaseCoord maxCoord;

            internal unsafe FeatureMinMaxRecord(ref byte* data, byte* buf) {
                this.featureTag = OpenTypeTags.GetFeature(BigEndian.ReadUInt32(data));

                int offset = BigEndian.ReadUInt16AsInt32(data + 4);
                if (offset != 0) {
                    this.minCoord = new BaseTable.BaseCoord(buf + offset);
                }

                offset = BigEndian.ReadUInt16AsInt32(data + 6);
                if (offset != 0) {
                    this.maxCoord = new BaseTable.BaseCoord(buf + offset);
                }

                data += 8;
            }

            /// <summary>
            /// gets the tag of a feature.
            /// </summary>
            public GrapeCity.Documents.Text.FeatureTag FeatureTag {
                get { return this.featureTag; }
            }

            /// <summary>
            /// gets the minimum extent coordinate for the feature. it can be null.
            /// </summary>
            public BaseTable.BaseCoord MinCoord {
                get { return this.minCoord; }
            }

            /// <summary>
            /// gets the maximum extent coordinate for the feature. it can be null.
            /// </summary>
            public BaseTable.BaseCoord MaxCoord {
                get { return this.maxCoord; }
            }
        }

        public class BaseCoord {
            private readonly short format;
            private readonly ushort xCoordinate;
            private readonly ushort yCoordinate;

            internal unsafe BaseCoord(byte* data) {
                int coordFormat = BigEndian.ReadUInt16AsInt32(data);
                this.format = BigEndian.ReadInt16(data + 2);

                if (coordFormat == 2) {
                    this.xCoordinate = BigEndian.ReadUInt16BigEndian(data + 4);
                    this.yCoordinate = BigEndian.ReadUInt16BigEndian(data + 6);
                }
            }

            /// <summary>
            /// gets the coordinate value in design units.
            /// </summary>
            public short Format {
                get { return this.format; }
            }

            /// <summary>
            /// gets the first additional value; it is read only for format 2.
            /// </summary>
            public ushort XCoordinate {
                get { return this.xCoordinate; }
            }

            /// <summary>
            /// gets the second additional value; it is read only for format 2.
            /// </summary>
            public ushort YCoordinate {
                get { return this.yCoordinate; }
            }
        }
    }
}

/*
 * Builds a two-table DataSet of summed REQ and QTY figures for a set of article and colour
 * selections read from one DataRow. BuildCYMEVANData calls GetARTICLE and then GetDYARN with the
 * same row. Each copies twenty-three text fields from the row into a UNION ALL Oracle query over
 * two joined table groups, runs it through Connect2Proxy and re-decodes the BEM column. GetARTICLE
 * keeps one line per ARTICLE, ART, FARBE and BEM, while GetDYARN leaves ARTICLE out and so totals
 * across every matched article. Both methods replace the inherited orlReadCommand field, so calls
 * on one instance share that slot.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data.OracleClient;
using System.Data;

using ReflectionStudio.Core.Events;


namespace WPFExcelReport
{
    /// <summary>
    /// Relies on the BaseFunction members OracleDB, orlReadCommand and Connect2Proxy for the
    /// connection, the command slot and query execution.
    /// </summary>
    public class CYMEVANData : BaseFunction
    {
        public CYMEVANData()
        {
        }
        /// <summary>
        /// Passes the global parameter dictionary straight to the base constructor; this class
        /// reads no entry from it itself.
        /// </summary>
        public CYMEVANData(Dictionary<String, Object> DicGlobalPara)
            : base(DicGlobalPara)
        {
        }

        /// <summary>
        /// Returns a DataSet with a table named ARTICLE, or an empty DataSet when the query fails
        /// or yields no table. dwABPOS must carry the columns ARTICLE, COLOR, COLORE and COLOR1 to
        /// COLOR20. A missing column throws here, before the try block, so this method does not log
        /// it and the exception reaches the caller.
        /// </summary>
        public DataSet GetARTICLE(DataRow dwABPOS)
        {
            DataSet dsRET;
            DataSet dsTMP = new DataSet();
            string sTableName = "ARTICLE";
            // Each value is trimmed and has its single quotes doubled so it can sit inside a
            // quoted SQL literal, e.g. O'B becomes O''B. A DBNull field becomes an empty string
            // through ToString.
            string sGroup = Convert.ToString(dwABPOS["ARTICLE"].ToString().Trim()).Replace("'", "''");
            string scol = Convert.ToString(dwABPOS["COLOR"].ToString().Trim()).Replace("'", "''");
            string sColE = Convert.ToString(dwABPOS["COLORE"].ToString().Trim()).Replace("'", "''");
            string scol1 = Convert.ToString(dwABPOS["COLOR1"].ToString().Trim()).Replace("'", "''");
            string scol2 = Convert.ToString(dwABPOS["COLOR2"].ToString().Trim()).Replace("'", "''");
            string scol3 = Convert.ToString(dwABPOS["COLOR3"].ToString().Trim()).Replace("'", "''");
            string scol4 = Convert.ToString(dwABPOS["COLOR4"].ToString().Trim()).Replace("'", "''");
            string scol5 = Convert.ToString(dwABPOS["COLOR5"].ToString().Trim()).Replace("'", "''");
            string scol6 = Convert.ToString(dwABPOS["COLOR6"].ToString().Trim()).Replace("'", "''");
            string scol7 = Convert.ToString(dwABPOS["COLOR7"].ToString().Trim()).Replace("'", "''");
            string scol8 = Convert.ToString(dwABPOS["COLOR8"].ToString().Trim()).Replace("'", "''");
            string scol9 = Convert.ToString(dwABPOS["COLOR9"].ToString().Trim()).Replace("'", "''");
            string scol10 = Convert.ToString(dwABPOS["COLOR10"].ToString().Trim()).Replace("'", "''");
            string scol11 = Convert.ToString(dwABPOS["COLOR11"].ToString().Trim()).Replace("'", "''");
            string scol12 = Convert.ToString(dwABPOS["COLOR12"].ToString().Trim()).Replace("'", "''");
            string scol13 = Convert.ToString(dwABPOS["COLOR13"].ToString().Trim()).Replace("'", "''");
            string scol14 = Convert.ToString(dwABPOS["COLOR14"].ToString().Trim()).Replace("'", "''");
            string scol15 = Convert.ToString(dwABPOS["COLOR15"].ToString().Trim()).Replace("'", "''");
            string scol16 = Convert.ToString(dwABPOS["COLOR16"].ToString().Trim()).Replace("'", "''");
            string scol17 = Convert.ToString(dwABPOS["COLOR17"].ToString().Trim()).Replace("'", "''");
            string scol18 = Convert.ToString(dwABPOS["COLOR18"].ToString().Trim()).Replace("'", "''");
            string scol19 = Convert.ToString(dwABPOS["COLOR19"].ToString().Trim()).Replace("'", "''");
            string scol20 = Convert.ToString(dwABPOS["COLOR20"].ToString().Trim()).Replace("'", "''");

            // Scratch values for re-decoding BEM in the row loop below.
            byte[] btTMP;
            string sTMP;

            try
            {
                // A new command replaces whatever the shared orlReadCommand field held; myCommand
                // is only a local alias for it.
                orlReadCommand = OracleDB.CreateCommand();
                OracleCommand myCommand = orlReadCommand;
                // The inner query has two branches joined by UNION ALL, each yielding ARTICLE,
                // ART, FARBE, BEM, DESS, REQ and QTY. The outer SELECT drops DESS and sums REQ and
                // QTY per group. In this first branch, with WAGKGBRUT 500 and WAFMUDESS 2000, qty
                // is Round(500*2000*0.01*0.001, 1) = 10.0. REQ also multiplies in GAGKGBRUT and a
                // further 0.0000001 before rounding to one decimal. WAFARBEN rows are limited by
                // fixed literals on WAFZUART, WAFMANDANT, WAFKUNDNR, WAFWERK and WAFABT.
                myCommand.CommandText = " SELECT ARTICLE,ART,FARBE,BEM,SUM(REQ) AS REQ,sum(qty) AS QTY " +
                                        " FROM (" +
                                        " SELECT trim(B.WAFART) || '-' || trim(B.WAFZUSATZ) as ARTICLE, " +
                                        " TRIM(A.WAGGART) AS ART,TRIM(A.WAGGFARBE) AS FARBE, " +
                                        " TRIM(A.WAGBEM) AS BEM,WAFMUDESS AS DESS, " +
                                        " Round(WAGKGBRUT * WAFMUDESS *GAGKGBRUT*0.0000001* 0.01 * 0.001, 1) AS REQ, " +
                                        " Round(WAGKGBRUT * WAFMUDESS * 0.01 * 0.001, 1) AS qty " +
                                        " FROM WASTGA A, WAFARBEN B,GASTGA C  " +
                                        " WHERE A.WAGMANDANT = B.WAFMANDANT " +
                                        " AND A.WAGART = B.WAFART AND A.WAGVAR = B.WAFVAR " +
                                        " AND A.WAGWCOL = B.WAFZUSATZ AND A.WAGMANDANT = C.GAGMANDANT  " +
                                        " AND A.WAGGART = C.GAGART AND A.WAGGVAR = C.GAGVAR " +
                                        " AND B.WAFZUART = 'C' AND B.WAFMANDANT ='00' AND B.WAFKUNDNR = '00000000' " +
                                        " AND B.WAFWERK= '   ' AND B.WAFABT = '   ' ";

                // sGroup is a LIKE prefix, so ART12 matches ART12 and ART123, and any % or _
                // inside it acts as a wildcard. A row passes the colour test when
                // LPAD(TRIM(WAFZUSATZ),2,'0') equals one of the twenty listed colours or lies
                // between COLOR and COLORE by string comparison. LPAD turns 5 into 05 and cuts 123
                // to 12, so an input of 5 does not match; only inputs in that two-character form
                // can match.
                myCommand.CommandText = myCommand.CommandText +
                    " AND B.WAFART LIKE '" + sGroup + "%'  " +
                    " AND (LPAD(TRIM(B.WAFZUSATZ),2,'0') IN ('" + scol1 + "','" + scol2 + "','" + scol3 + "','" + scol4 + "','" + scol5 + "',  '" + scol6 + "','" + scol7 + "','" + scol8 + "','" + scol9 + "','" + scol10 + "',  '" + scol11 + "','" + scol12 + "','" + scol13 + "','" + scol14 + "','" + scol15 + "',  '" + scol16 + "','" + scol17 + "','" + scol18 + "','" + scol19 + "','" + scol20 + "') " +
                                        " OR (LPAD(TRIM(B.WAFZUSATZ),2,'0')>='" + scol + "' AND LPAD(TRIM(B.WAFZUSATZ),2,'0')<='" + sColE + "'))" +
                                        " union all " +
                                        " select trim(C.WAFART) || '-' || TRIM(C.WAFZUSATZ) AS ARTICLE, " +
                                        " TRIM(A.BAGGART) AS ART,TRIM(A.BAGGFARBE) AS FARBE," +
                                        " TRIM(A.BAGBEM) AS BEM,C.WAFGRPBEZ AS DESS, " +
                                        " to_number(NVL(TRIM(E.BAGKGNET),'0'))*0.001 AS REQ, " +
                                        " round(TO_NUMBER(NVL(TRIM(E.BAGKGNET),'0'))*0.92*0.001,1) AS QTY " +
                                        " from bastga A, WASTKE B, WAFARBEN C,GASTGA D,BASTGAD E " +
                                        " where A.BAGMANDANT = B.WAKMANDANT AND A.BAGART = B.WAKKART AND A.BAGVAR = B.WAKKVAR " +
                                        " AND A.BAGFARBE = B.WAKKFARBE AND B.WAKMANDANT = C.WAFMANDANT  " +
                                        " AND B.WAKART = C.WAFART AND B.WAKWCOL = C.WAFZUSATZ " +
                                        " AND A.BAGMANDANT = D.GAGMANDANT AND A.BAGGART = D.GAGART AND A.BAGGVAR = D.GAGVAR " +
                                        " AND A.BAGMANDANT = E.BAGMANDANT(+) AND A.BAGART = E.BAGART(+) " +
                                        " AND A.BAGVAR = E.BAGVAR(+) AND A.BAGFARBE = E.BAGFARBE(+) " +
                                        " AND A.BAGPOS = E.BAGPOS(+) " +
                                        " AND C.WAFZUART = 'C' AND C.WAFMANDANT ='00' AND C.WAFKUNDNR = '00000000' " +
                                        " AND C.WAFWERK= '   ' AND C.WAFABT = '   ' ";

                // Repeats the prefix and colour filters for the second branch. Its numbers come
                // from BASTGAD, which is outer-joined with (+), so a missing BAGKGNET becomes '0'
                // through NVL and gives zero REQ and QTY. With BAGKGNET 1500, REQ is 1.5,
                // unrounded, and QTY is round(1500*0.92*0.001,1) = round(1.38,1) = 1.4. The extra
                // closing parenthesis ends the inline view before GROUP BY.
                myCommand.CommandText = myCommand.CommandText +
                    " AND C.WAFART LIKE '" + sGroup + "%' " +
                    " AND (LPAD(TRIM(C.WAFZUSATZ),2,'0') IN ('" + scol1 + "','" + scol2 + "','" + scol3 + "','" + scol4 + "','" + scol5 + "',  '" + scol6 + "','" + scol7 + "','" + scol8 + "','" + scol9 + "','" + scol10 + "',  '" + scol11 + "','" + scol12 + "','" + scol13 + "','" + scol14 + "','" + scol15 + "',  '" + scol16 + "','" + scol17 + "','" + scol18 + "','" + scol19 + "','" + scol20 + "') " +
                                        " OR (LPAD(TRIM(C.WAFZUSATZ),2,'0')>='" + scol + "' AND LPAD(TRIM(C.WAFZUSATZ),2,'0')<='" + sColE + "')))" +
                                        " GROUP BY ARTICLE,ART,FARBE,BEM " +
                                        "  ORDER BY 1, 2,3 ";
                // Only the first table of the result is renamed and re-decoded; dsRET is then
                // merged whole.
                dsRET = Connect2Proxy(myCommand);
                // With no table in the result, dsRET is still merged below and dsTMP gets no
                // ARTICLE table.
                if (dsRET.Tables.Count > 0)
                {
                    // The table is renamed so that the two result sets keep distinct table names
                    // when BuildCYMEVANData merges them.
                    dsRET.Tables[0].TableName = sTableName;

                    foreach (DataRow drRow in dsRET.Tables[sTableName].Rows)
                    {
                        // Each BEM value is turned back into bytes as ISO-8859-1, one byte per
                        // character, and those bytes are read again as GB2312, so two stored
                        // characters can become one Chinese character. Characters above U+00FF
                        // have no Latin-1 byte and come out as '?'.
                        btTMP = Encoding.GetEncoding("ISO-8859-1").GetBytes(drRow["BEM"].ToString().Trim());
                        sTMP = Encoding.GetEncoding("gb2312").GetString(btTMP);
                        drRow["BEM"] = sTMP;
                    }
                }
                // dsTMP starts empty, so after the merge it holds the renamed table, or nothing if
                // the query gave no table.
                dsTMP.Merge(dsRET);
            }
            catch (Exception ex)
            {
                // Query and decoding errors are only logged with their stack trace. The caller
                // then gets the DataSet as it stood, which is empty if the failure came before the
                // merge.
                Tracer.Error(ex.StackTrace, ex);
            }

            // Never null, because dsTMP is created up front and never reassigned.
            return dsTMP;
        }


        /// <summary>
        /// Uses the same inputs, filters, formulas and decoding as GetARTICLE and returns a table
        /// named DYARN. The outer query leaves ARTICLE out of the select and the grouping, so REQ
        /// and QTY are totalled per ART, FARBE and BEM across every matched article. For example,
        /// one ART, FARBE and BEM found under two articles with QTY 10.0 and 4.4 gives one row with
        /// QTY 14.4.
        /// </summary>
        public DataSet GetDYARN(DataRow dwABPOS)
        {
            DataSet dsRET;
            DataSet dsTMP = new DataSet();
            string sTableName = "DYARN";
            // As in GetARTICLE, a missing column throws here, outside the try block.
            string sGroup = Convert.ToString(dwABPOS["ARTICLE"].ToString().Trim()).Replace("'", "''");
            string scol = Convert.ToString(dwABPOS["COLOR"].ToString().Trim()).Replace("'", "''");
            string sColE = Convert.ToString(dwABPOS["COLORE"].ToString().Trim()).Replace("'", "''");
            string scol1 = Convert.ToString(dwABPOS["COLOR1"].ToString().Trim()).Replace("'", "''");
            string scol2 = Convert.ToString(dwABPOS["COLOR2"].ToString().Trim()).Replace("'", "''");
            string scol3 = Convert.ToString(dwABPOS["COLOR3"].ToString().Trim()).Replace("'", "''");
            string scol4 = Convert.ToString(dwABPOS["COLOR4"].ToString().Trim()).Replace("'", "''");
            string scol5 = Convert.ToString(dwABPOS["COLOR5"].ToString().Trim()).Replace("'", "''");
            string scol6 = Convert.ToString(dwABPOS["COLOR6"].ToString().Trim()).Replace("'", "''");
            string scol7 = Convert.ToString(dwABPOS["COLOR7"].ToString().Trim()).Replace("'", "''");
            string scol8 = Convert.ToString(dwABPOS["COLOR8"].ToString().Trim()).Replace("'", "''");
            string scol9 = Convert.ToString(dwABPOS["COLOR9"].ToString().Trim()).Replace("'", "''");
            string scol10 = Convert.ToString(dwABPOS["COLOR10"].ToString().Trim()).Replace("'", "''");
            string scol11 = Convert.ToString(dwABPOS["COLOR11"].ToString().Trim()).Replace("'", "''");
            string scol12 = Convert.ToString(dwABPOS["COLOR12"].ToString().Trim()).Replace("'", "''");
            string scol13 = Convert.ToString(dwABPOS["COLOR13"].ToString().Trim()).Replace("'", "''");
            string scol14 = Convert.ToString(dwABPOS["COLOR14"].ToString().Trim()).Replace("'", "''");
            string scol15 = Convert.ToString(dwABPOS["COLOR15"].ToString().Trim()).Replace("'", "''");
            string scol16 = Convert.ToString(dwABPOS["COLOR16"].ToString().Trim()).Replace("'", "''");
            string scol17 = Convert.ToString(dwABPOS["COLOR17"].ToString().Trim()).Replace("'", "''");
            string scol18 = Convert.ToString(dwABPOS["COLOR18"].ToString().Trim()).Replace("'", "''");
            string scol19 = Convert.ToString(dwABPOS["COLOR19"].ToString().Trim()).Replace("'", "''");
            string scol20 = Convert.ToString(dwABPOS["COLOR20"].ToString().Trim()).Replace("'", "''");

            byte[] btTMP;
            string sTMP;

            try
            {
                // This overwrites the command GetARTICLE left in the shared field.
                orlReadCommand = OracleDB.CreateCommand();
                OracleCommand myCommand = orlReadCommand;
                myCommand.CommandText = " SELECT ART,FARBE,BEM,SUM(REQ) AS REQ,sum(qty) AS QTY " +
                                        " FROM (" +
                                        " SELECT trim(B.WAFART) || '-' || trim(B.WAFZUSATZ) as ARTICLE, " +
                                        " TRIM(A.WAGGART) AS ART,TRIM(A.WAGGFARBE) AS FARBE, " +
                                        " TRIM(A.WAGBEM) AS BEM,WAFMUDESS AS DESS, " +
                                        " Round(WAGKGBRUT * WAFMUDESS *GAGKGBRUT*0.0000001* 0.01 * 0.001, 1) AS REQ, " +
                                        " Round(WAGKGBRUT * WAFMUDESS * 0.01 * 0.001, 1) AS qty " +
                                        " FROM WASTGA A, WAFARBEN B,GASTGA C  " +
                                        " WHERE A.WAGMANDANT = B.WAFMANDANT " +
                                        " AND A.WAGART = B.WAFART AND A.WAGVAR = B.WAFVAR " +
                                        " AND A.WAGWCOL = B.WAFZUSATZ AND A.WAGMANDANT = C.GAGMANDANT  " +
                                        " AND A.WAGGART = C.GAGART AND A.WAGGVAR = C.GAGVAR " +
                                        " AND B.WAFZUART = 'C' AND B.WAFMANDANT ='00' AND B.WAFKUNDNR = '00000000' " +
                                        " AND B.WAFWERK= '   ' AND B.WAFABT = '   ' ";

                myCommand.CommandText = myCommand.CommandText +
                    " AND B.WAFART LIKE '" + sGroup + "%'  " +
                    " AND (LPAD(TRIM(B.WAFZUSATZ),2,'0') IN ('" + scol1 + "','" + scol2 + "','" + scol3 + "','" + scol4 + "','" + scol5 + "',  '" + scol6 + "','" + scol7 + "','" + scol8 + "','" + scol9 + "','" + scol10 + "',  '" + scol11 + "','" + scol12 + "','" + scol13 + "','" + scol14 + "','" + scol15 + "',  '" + scol16 + "','" + scol17 + "','" + scol18 + "','" + scol19 + "','" + scol20 + "') " +
                                        " OR (LPAD(TRIM(B.WAFZUSATZ),2,'0')>='" + scol + "' AND LPAD(TRIM(B.WAFZUSATZ),2,'0')<='" + sColE + "'))" +
                                        " union all " +
                                        " select trim(C.WAFART) || '-' || TRIM(C.WAFZUSATZ) AS ARTICLE, " +
                                        " TRIM(A.BAGGART) AS ART,TRIM(A.BAGGFARBE) AS FARBE," +
                                        " TRIM(A.BAGBEM) AS BEM,C.WAFGRPBEZ AS DESS, " +
                                        " to_number(NVL(TRIM(E.BAGKGNET),'0'))*0.001 AS REQ, " +
                                        " round(TO_NUMBER(NVL(TRIM(E.BAGKGNET),'0'))*0.92*0.001,1) AS QTY " +
                                        " from bastga A, WASTKE B, WAFARBEN C,GASTGA D,BASTGAD E " +
                                        " where A.BAGMANDANT = B.WAKMANDANT AND A.BAGART = B.WAKKART AND A.BAGVAR = B.WAKKVAR " +
                                        " AND A.BAGFARBE = B.WAKKFARBE AND B.WAKMANDANT = C.WAFMANDANT  " +
                                        " AND B.WAKART = C.WAFART AND B.WAKWCOL = C.WAFZUSATZ " +
                                        " AND A.BAGMANDANT = D.GAGMANDANT AND A.BAGGART = D.GAGART AND A.BAGGVAR = D.GAGVAR " +
                                        " AND A.BAGMANDANT = E.BAGMANDANT(+) AND A.BAGART = E.BAGART(+) " +
                                        " AND A.BAGVAR = E.BAGVAR(+) AND A.BAGFARBE = E.BAGFARBE(+) " +
                                        " AND A.BAGPOS = E.BAGPOS(+) " +
                                        " AND C.WAFZUART = 'C' AND C.WAFMANDANT ='00' AND C.WAFKUNDNR = '00000000' " +
                                        " AND C.WAFWERK= '   ' AND C.WAFABT = '   ' ";

                // Only the grouping and the sort differ from GetARTICLE: rows are ordered by ART
                // and then FARBE, the first two columns of this select.
                myCommand.CommandText = myCommand.CommandText +
                    " AND C.WAFART LIKE '" + sGroup + "%' " +
                    " AND (LPAD(TRIM(C.WAFZUSATZ),2,'0') IN ('" + scol1 + "','" + scol2 + "','" + scol3 + "','" + scol4 + "','" + scol5 + "',  '" + scol6 + "','" + scol7 + "','" + scol8 + "','" + scol9 + "','" + scol10 + "',  '" + scol11 + "','" + scol12 + "','" + scol13 + "','" + scol14 + "','" + scol15 + "',  '" + scol16 + "','" + scol17 + "','" + scol18 + "','" + scol19 + "','" + scol20 + "') " +
                                        " OR (LPAD(TRIM(C.WAFZUSATZ),2,'0')>='" + scol + "' AND LPAD(TRIM(C.WAFZUSATZ),2,'0')<='" + sColE + "')))" +
                                        " GROUP BY ART,FARBE,BEM " +
                                        "  ORDER BY 1, 2 ";
                dsRET = Connect2Proxy(myCommand);
                if (dsRET.Tables.Count > 0)
                {
                    dsRET.Tables[0].TableName = sTableName;

                    foreach (DataRow drRow in dsRET.Tables[sTableName].Rows)
                    {
                        // The same Latin-1 to GB2312 re-decoding as in GetARTICLE, applied to BEM.
                        btTMP = Encoding.GetEncoding("ISO-8859-1").GetBytes(drRow["BEM"].ToString().Trim());
                        sTMP = Encoding.GetEncoding("gb2312").GetString(btTMP);
                        drRow["BEM"] = sTMP;
                    }
                }
                dsTMP.Merge(dsRET);
            }
            catch (Exception ex)
            {
                // Logged and swallowed like in GetARTICLE, so BuildCYMEVANData still returns
                // whatever ARTICLE data it already merged.
                Tracer.Error(ex.StackTrace, ex);
            }

            return dsTMP;
        }

        /// <summary>
        /// Returns one DataSet holding the ARTICLE table from GetARTICLE and the DYARN table from
        /// GetDYARN, both built from the same dwUI row. Either table is absent when its query
        /// failed or returned no table.
        /// </summary>
        public DataSet BuildCYMEVANData(DataRow dwUI)
        {
            DataSet dsRET = new DataSet();
            DataSet dsTMP = new DataSet();

            try
            {
                // GetARTICLE runs first. If dwUI lacks a needed column, it throws before its own
                // try, the catch below logs it, and GetDYARN is never called.
                dsTMP = GetARTICLE(dwUI);
                dsRET.Merge(dsTMP);

                // A second round trip with the same row. An empty result from GetDYARN leaves only
                // ARTICLE in dsRET.
                dsTMP = GetDYARN(dwUI);
                dsRET.Merge(dsTMP);


            }
            catch (Exception ex)
            {
                // Catches what escapes the two calls, chiefly a missing dwUI column, since query
                // errors are already logged inside them. dsRET then holds whatever was merged
                // before the throw.
                Tracer.Error(ex.StackTrace, ex);
            }
            return dsRET;
        }
    }
}

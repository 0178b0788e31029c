/*
 * Builds a SQL condition fragment for one column by chaining operator calls. Text accumulates in
 * sqlString, and parameter values are registered in the shared Query's Params. The first operator
 * call runs ParseBefore to emit the quoted column, wrapped in LOWER(...) when IgnoreCase is on.
 * Parse then sends Condition operands to ParseCondition and plain values to ParseOther, which
 * first calls ParseCompareForOther. Comparison, arithmetic, logical, Like and IsNull methods
 * change this instance and return it, whereas Between, NotBetween and every In/NotIn overload work
 * on a Clone and leave the receiver as it was. C# operators map onto these methods, and the
 * execution methods hand the finished condition to query.Where before running it. The query must
 * be assigned before any operator call, because quoting and parameter registration both go through
 * it.
 */
using System;
using System.Data;
using System.Text;
using System.Collections;
using NDO.Sql;

namespace NDO {

    /// <summary>
    /// Condition 的摘要说明。
    /// </summary>
    public class Condition {

        /// <summary>
        /// The Query this condition builds against. It supplies the provider for quoting and the
        /// parameter table, and Clone shares the same reference instead of copying it.
        /// </summary>
        protected Query query;
        protected string tableName;
        protected string name;
        protected string alias;
        /// <summary>
        /// When set, ParseBefore wraps the column in LOWER(...) and values are lowercased. Lowering
        /// turns a value into a string, which always takes the parameter branch.
        /// </summary>
        protected bool isIgnoreCase = false;
        /// <summary>
        /// The most recent operator applied. Multiply, Divide and Mode read it to decide whether to
        /// parenthesize a preceding + or -, and comparisons read it to add the _OR suffix to the
        /// parameter name.
        /// </summary>
        protected ConditionOp prevOp = ConditionOp.None;
        /// <summary>
        /// The accumulated SQL text. While it is empty, ParseBefore has not emitted the column yet;
        /// each operator appends to it, and Not and Or rewrap the whole of it.
        /// </summary>
        private string sqlString = "";
        //条件的构造函数
        //当列是这样的形式：table.column  关联的表与列是同一个对象
        #region constructors

        public Condition(string column) {
            // A whitespace-only column counts as empty and throws as well.
            if (column == null || column.Trim() == "") {
                throw new ArgumentNullException("column", "列不允许为空！");
            }
            //解析列名
            string[] cols = column.Split('.');
            // "Orders.Total" splits into table Orders and name Total, while "a.b.c" splits into
            // three parts and throws. A plain name leaves tableName null until a setter or the
            // other constructor fills it.
            if (cols.Length > 2)
                throw new FormatException("列的格式错误，列名中最多允许一个'.'");

            if (cols.Length == 2) {
                this.tableName = cols[0];
                this.Name = cols[1];
            }
            else {
                this.Name = cols[0];
            }
        }

        /// <summary>
        /// The chained constructor runs first and parses the column, then tableName overwrites any
        /// table part. For example, ("Orders", "Items.Total") ends with table Orders and name
        /// Total.
        /// </summary>
        public Condition(string tableName, string column)
            : this(column) {
            if (tableName == null || tableName.Trim() == "") {
                throw new ArgumentNullException("tableName", "表名不允许为空！");
            }
            this.tableName = tableName;
        }
        #endregion

        //属性
        #region properties

        public Query Query {
            get {
                return query;
            }
            set {
                this.query = value;
            }
        }

        public string TableName {
            get {
                return tableName;
            }
            set {
                this.tableName = value;
            }
        }

        public string Name {
            get {
                return name;
            }
            set {
                this.name = value;
            }
        }

        public string Alias {
            get {
                return alias;
            }
            set {
                this.alias = value;
            }
        }

        #endregion

        /// <summary>
        /// 根据DBMS自动给对象名加引用
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public string Quote(string name) {
            // Throws a NullReferenceException if query has not been assigned; otherwise the
            // provider's quoting rule decides the output.
            return query.Provider.Quote(name);
        }

        /// <summary>
        /// 忽略大小写
        /// </summary>
        public void IgnoreCase() {
            // This only changes the column text if it is called before the first operator or
            // ToString, because ParseBefore adds LOWER only while sqlString is still empty. Values
            // passed afterwards are lowercased either way.
            isIgnoreCase = true;
        }

        #region 逻辑比较操作
        /// <summary>
        /// 介于两值之间
        /// </summary>
        /// <param name="val1"></param>
        /// <param name="val2"></param>
        /// <returns></returns>
        public Condition Between(object val1, object val2) {
            // Works on a copy, so the receiver's text stays unchanged, although parameters still
            // land in the shared query.
            Condition con = this.Clone();
            // Here != compares object references, so two equal values boxed separately still pass.
            // A null bound skips the clause entirely, and prevOp is still set below.
            if (val1 != null && val2 != null && val1 != val2) {
                con.ParseBefore();

                // Lowering makes both bounds strings, so under IgnoreCase the test below always
                // takes the parameter branch.
                if (isIgnoreCase) {
                    val1 = val1.ToString().ToLower();
                    val2 = val2.ToString().ToLower();
                }

                con.sqlString += " BETWEEN ";
                // A single string bound is enough to parameterize both bounds.
                if (con.query.IsParamQuery || val1 is string || val2 is string) {
                    //参数化查询（文本值总是作为参数）
                    if (con.query.IsSingleTableQuery) {
                        //单表查询
                        con.sqlString += con.query.Provider.NamedPrefix + con.name
                            + " AND " + con.query.Provider.NamedPrefix + "_Another_" + con.name;
                        // For a single-table column Price with bounds 10 and 20, this registers
                        // Price=10 and _Another_Price=20 and emits " BETWEEN <prefix>Price AND
                        // <prefix>_Another_Price". The keys use the receiver's fields, which Clone
                        // copied into con, so the keys match the text.
                        con.query.Params[name] = val1;
                        con.query.Params["_Another_" + name] = val2;
                    } else {
                        //多表链接查询
                        con.sqlString += con.query.Provider.NamedPrefix + con.tableName + "_" + con.name
                            + " AND " + con.query.Provider.NamedPrefix + con.tableName + "_Another_" + con.name;
                        // Multi-table keys carry the table and an underscore, for example
                        // Orders_Price and Orders_Another_Price, which matches the names written
                        // into the text just above.
                        con.query.Params[tableName + "_" + name] = val1;
                        con.query.Params[tableName + "_Another_" + name] = val2;
                    }

                } else {
                    //非参数化or手动拼接
                    con.sqlString += val1.ToString() + " AND " + val2.ToString();
                }

            }
            // Set whether or not a clause was added.
            con.prevOp = ConditionOp.Between;

            return con;
        }
        /// <summary>
        /// 不介于两值之间
        /// </summary>
        /// <param name="val1"></param>
        /// <param name="val2"></param>
        /// <returns></returns>
        public Condition NotBetween(object val1, object val2) {
            // Mirrors Between with NOT BETWEEN and registers the same key names that Between uses
            // for this column.
            Condition con = this.Clone();
            if (val1 != null && val2 != null && val1 != val2) {
                con.ParseBefore();

                //参数化中此处存在着对IsIngnoreCase的是否支持
                if (isIgnoreCase) {
                    val1 = val1.ToString().ToLower();
                    val2 = val2.ToString().ToLower();
                }
                con.sqlString += " NOT BETWEEN ";

                if (con.query.IsParamQuery || val1 is string || val2 is string) {
                    //参数化查询（文本值总是作为参数）
                    if (con.query.IsSingleTableQuery) {
                        //单表查询
                        con.sqlString += con.query.Provider.NamedPrefix + con.name
                            + " AND " + con.query.Provider.NamedPrefix + "_Another_" + con.name;
                        con.query.Params[name] = val1;
                        con.query.Params["_Another_" + name] = val2;
                    } else {
                        //多表链接查询
                        con.sqlString += con.query.Provider.NamedPrefix + con.tableName + "_" + con.name
                            + " AND " + con.query.Provider.NamedPrefix + con.tableName + "_Another_" + con.name;
                        con.query.Params[tableName + "_" + name] = val1;
                        con.query.Params[tableName + "_Another_" + name] = val2;
                    }

                } else {
                    //非参数化or手动拼接
                    con.sqlString += val1.ToString() + " AND " + val2.ToString();
                }

            }
            con.prevOp = ConditionOp.NotBetween;

            return con;
        }
        /// <summary>
        /// In(values)
        /// </summary>
        /// <param name="values"></param>
        /// <returns></returns>
        public Condition In(params object[] values) {
            // Works on a copy. A null or empty array leaves the text unchanged but still sets
            // prevOp to In. A call with a single string argument binds to In(string) rather than
            // to this params overload.
            Condition con = this.Clone();
            if (values != null && values.Length > 0) {
                con.ParseBefore();
                con.sqlString += " IN (";
                string tmp = "";
                string val = "";
                int i = 0;
                foreach (object o in values) {
                    // Null elements are skipped entirely and do not use up a parameter index.
                    if (o != null) {
                        val = o.ToString();
                        if (isIgnoreCase)
                            val = val.ToLower();
                        //参数化查询及文本值：每个值一个参数
                        if (con.query.IsParamQuery || o is string) {
                            // The index advances only for parameterized values. In a non-parameter
                            // single-table query on Id, In(1, "a") yields " IN (1,<prefix>Id_In0 )
                            // ", and only Id_In0 is registered.
                            string valName = (con.query.IsSingleTableQuery ? name : tableName + "_" + name) + "_In" + i++;
                            // Under IgnoreCase the stored parameter is the lowered text; otherwise
                            // the original object is stored with its own type.
                            con.query.Params[valName] = isIgnoreCase ? val : o;
                            val = con.query.Provider.NamedPrefix + valName;
                        }
                        tmp += val + ",";
                    }
                }
                //全部为 null 时 IN (NULL)
                tmp = tmp.Length > 0 ? tmp.Remove(tmp.Length - 1, 1) : "NULL";
                con.sqlString += tmp + " ) ";
            }
            con.prevOp = ConditionOp.In;

            return con;
        }
        /// <summary>
        /// NoIn(values)
        /// </summary>
        /// <param name="values"></param>
        /// <returns></returns>
        public Condition NotIn(params object[] values) {
            // Mirrors In with NOT IN and the _NotIn suffix, so its keys differ from those In
            // registers for the same column.
            Condition con = this.Clone();
            if (values != null && values.Length > 0) {
                con.ParseBefore();
                con.sqlString += " NOT IN (";
                string tmp = "";
                string val = "";
                int i = 0;
                foreach (object o in values) {
                    if (o != null) {
                        val = o.ToString();
                        if (isIgnoreCase)
                            val = val.ToLower();
                        //参数化查询及文本值：每个值一个参数
                        if (con.query.IsParamQuery || o is string) {
                            string valName = (con.query.IsSingleTableQuery ? name : tableName + "_" + name) + "_NotIn" + i++;
                            con.query.Params[valName] = isIgnoreCase ? val : o;
                            val = con.query.Provider.NamedPrefix + valName;
                        }
                        tmp += val + ",";
                    }
                }
                //全部为 null 时 IN (NULL)
                tmp = tmp.Length > 0 ? tmp.Remove(tmp.Length - 1, 1) : "NULL";
                con.sqlString += tmp + " ) ";
            }
            con.prevOp = ConditionOp.NotIn;

            return con;
        }
        /// <summary>
        /// In(string selectSql)
        /// </summary>
        /// <param name="selectSql"></param>
        /// <returns></returns>
        public Condition In(string selectSql) {
            Condition con = this.Clone();
            // Null text, or text of 12 characters or fewer after trimming, is ignored, and the
            // copy is returned with only prevOp changed. Otherwise the text is inserted verbatim
            // between the parentheses.
            if (selectSql != null && selectSql.Trim().Length > 12) {
                con.ParseBefore();
                con.sqlString += " IN (" + selectSql + " ) ";
            }
            con.prevOp = ConditionOp.In;

            return con;
        }
        /// <summary>
        /// NoIn(string selectSql)
        /// </summary>
        /// <param name="selectSql"></param>
        /// <returns></returns>
        public Condition NotIn(string selectSql) {
            Condition con = this.Clone();
            if (selectSql != null && selectSql.Trim().Length > 12) {
                con.ParseBefore();
                con.sqlString += " NOT IN (" + selectSql + " ) ";
            }
            con.prevOp = ConditionOp.NotIn;

            return con;
        }
        /// <summary>
        /// In(Query selectQuery)
        /// </summary>
        /// <param name="selectQuery"></param>
        /// <returns></returns>
        public Condition In(Query selectQuery) {
            // A null subquery returns the copy unchanged, including its prevOp.
            Condition con = this.Clone();

            if (selectQuery == null)
                return con;

            // The nested call clones again and applies the 12-character check to the generated
            // select text.
            con = con.In(selectQuery.GenerateSelectSql());

            // The subquery's parameters are copied into the outer query after its SQL has been
            // generated, using Add rather than the indexer.
            if (selectQuery.parameters.Count > 0) {
                //继承内部查询的参数
                foreach (DictionaryEntry d in selectQuery.parameters) {
                    con.query.Params.Add(d.Key, d.Value);
                }
            }

            return con;
        }
        /// <summary>
        /// NotIn(Query selectQuery)
        /// </summary>
        /// <param name="selectQuery"></param>
        /// <returns></returns>
        public Condition NotIn(Query selectQuery) {
            Condition con = this.Clone();

            if (selectQuery == null)
                return con;

            con = con.NotIn(selectQuery.GenerateSelectSql());

            if (selectQuery.parameters.Count > 0) {
                //继承内部查询的参数
                foreach (DictionaryEntry d in selectQuery.parameters) {
                    con.query.Params.Add(d.Key, d.Value);
                }
            }

            return con;
        }
        /// <summary>
        /// In(Condition con)
        /// </summary>
        /// <param name="con"></param>
        /// <returns></returns>
        public Condition In(Condition con) {
            // Builds a subquery from the argument's own query and embeds its select text,
            // following the same copy-and-return pattern as the other In overloads.
            Condition con1 = this.Clone();

            // Condition.Equals is used because == on Condition builds SQL rather than comparing
            // references.
            if (Condition.Equals(null, con))
                return con1;

            // Clone shares the argument's query, so the _, Where and Clear calls below act on the
            // same Query object that the caller's condition holds.
            Condition con2 = con.Clone();
            // Passes this condition's column name, then the copied argument, to that query before
            // the select text is generated.
            con2.query._(this.name);
            con2.query.Where(con2);
            con1 = con1.In(con2.query.GenerateSelectSql());

            if (con2.query.parameters.Count > 0) {
                //继承内部查询的参数
                foreach (DictionaryEntry d in con2.query.parameters) {
                    con1.query.Params.Add(d.Key, d.Value);
                }
            }

            // Clear runs only after the select text and parameters have been read out above;
            // moving it earlier would lose both.
            con2.query.Clear();

            return con1;
        }
        /// <summary>
        /// NoIn(Condition con)
        /// </summary>
        /// <param name="con"></param>
        /// <returns></returns>
        public Condition NotIn(Condition con) {
            // Mirrors In(Condition) with NOT IN, including the shared-query calls and the final
            // Clear.
            Condition con1 = this.Clone();

            if (Condition.Equals(null, con))
                return con1;

            Condition con2 = con.Clone();
            con2.query._(this.name);
            con2.query.Where(con2);
            con1 = con1.NotIn(con2.query.GenerateSelectSql());

            if (con2.query.parameters.Count > 0) {
                //继承内部查询的参数
                foreach (DictionaryEntry d in con2.query.parameters) {
                    con1.query.Params.Add(d.Key, d.Value);
                }
            }

            con2.query.Clear();

            return con1;
        }
        /// <summary>
        /// Like(string val)
        /// </summary>
        /// <param name="val"></param>
        /// <returns></returns>
        public Condition Like(string val) {
            // A null, empty or whitespace-only pattern returns this unchanged and does not touch
            // prevOp.
            if (val == null || val.Trim() == "") {
                //防止对NOT类型的LIKE操作
                return this;
            }

            // A string always becomes a parameter, so the text gets " LIKE <prefix>name" and the
            // pattern is stored under that key.
            Parse(ConditionOp.Like, val);
            this.prevOp = ConditionOp.Like;
            return this;
        }
        /// <summary>
        /// NotLike(string val)
        /// </summary>
        /// <param name="val"></param>
        /// <returns></returns>
        public Condition NotLike(string val) {
            // Only null is rejected here, so an empty pattern still emits NOT LIKE with an empty
            // parameter.
            if (val == null) {
                return this;
            }

            Parse(ConditionOp.NotLike, val);
            this.prevOp = ConditionOp.NotLike;
            return this;
        }

        public Condition Not() {
            // Parse puts " NOT " in front of all the text built so far, so calling Not after a
            // comparison negates the whole comparison.
            Parse(ConditionOp.Not, null);
            this.prevOp = ConditionOp.Not;
            return this;
        }
        /// <summary>
        /// AND(object val)
        /// </summary>
        /// <param name="val"></param>
        /// <returns></returns>
        public Condition And(object val) {
            // A null value is ignored rather than producing any SQL.
            if (val == null) {
                return this;
            }

            Type tp = val.GetType();

            // Accepted operands are a string, any value type (boxed), or a Condition; anything
            // else, such as an array, throws FormatException.
            if (!(val is string) && !tp.IsValueType && !(val is Condition)) {
                throw new FormatException("val 的类型必须是{string,值类型，ICondition}中的一个类型!");
            } else {
                // A Condition operand adds a new line, AND, and its own GenerateSqlString. A plain
                // value is appended as raw text even in a parameterized query.
                Parse(ConditionOp.And, val);
            }

            this.prevOp = ConditionOp.And;
            return this;
        }
        /// <summary>
        /// OR(object val)
        /// </summary>
        /// <param name="val"></param>
        /// <returns></returns>
        public Condition Or(object val) {
            // As with And, null leaves the condition unchanged.
            if (val == null) {
                return this;
            }

            Type tp = val.GetType();

            if (!(val is string) && !tp.IsValueType && !(val is Condition)) {
                throw new FormatException("val 的类型必须是{string,值类型，ICondition}中的一个类型!");
            } else {
                // After the operand is appended, all accumulated text is wrapped in parentheses,
                // so a later AND cannot bind into the OR. With prevOp set to Or, the next
                // comparison's parameter name ends in _OR.
                Parse(ConditionOp.Or, val);
            }

            this.prevOp = ConditionOp.Or;
            return this;
        }
        /// <summary>
        /// GreaterThan
        /// </summary>
        /// <param name="val"></param>
        /// <returns></returns>
        public Condition GT(object val) {
            // Null is ignored rather than turned into a NULL comparison.
            if (val == null) {
                return this;
            }

            Type tp = val.GetType();

            if (!(val is string) && !tp.IsValueType && !(val is Condition)) {
                throw new FormatException("val 的类型必须是{string,值类型，ICondition}中的一个类型!");
            } else {
                // For column Age in a non-parameter query, GT(18) yields "<quoted Age> > 18",
                // whereas GT("18") always becomes a parameter named Age.
                Parse(ConditionOp.GreaterThan, val);
            }

            prevOp = ConditionOp.GreaterThan;

            return this;
        }
        /// <summary>
        /// GreaterThan
        /// </summary>
        /// <param name="val"></param>
        /// <returns></returns>
        public Condition GreaterThan(object val) {
            // Same behaviour as GT, including the null and type rules.
            return this.GT(val);
        }
        /// <summary>
        /// GE(object val)
        /// </summary>
        /// <param name="val"></param>
        /// <returns></returns>
        public Condition GE(object val) {
            if (val == null) {
                return this;
            }

            Type tp = val.GetType();

            if (!(val is string) && !tp.IsValueType && !(val is Condition)) {
                throw new FormatException("val 的类型必须是{string,值类型，ICondition}中的一个类型!");
            } else {

                // Same parameter rules as GT; only the operator text differs.
                Parse(ConditionOp.GreaterOrEquals, val);
            }

            prevOp = ConditionOp.GreaterOrEquals;

            return this;
        }
        /// <summary>
        /// GreaterOrEquals(object val)
        /// </summary>
        /// <param name="val"></param>
        /// <returns></returns>
        public Condition GreaterEquals(object val) {
            return this.GE(val);
        }
        /// <summary>
        /// EQ(object val)
        /// </summary>
        /// <param name="val"></param>
        /// <returns></returns>
        public Condition EQ(object val) {
            // A null value is ignored rather than becoming IS NULL; use IsNull for that.
            if (val == null) {
                return this;
            }

            Type tp = val.GetType();

            if (!(val is string) && !tp.IsValueType && !(val is Condition)) {
                throw new FormatException("val 的类型必须是{string,值类型，ICondition}中的一个类型!");
            } else {

                // A Condition operand produces column-to-column equality, such as "<a> = <b>".
                Parse(ConditionOp.Equals, val);
            }

            prevOp = ConditionOp.Equals;

            return this;
        }
        /// <summary>
        /// EQ(object val)
        /// </summary>
        /// <param name="val"></param>
        /// <returns></returns>
        public Condition Equal(object val) {
            return this.EQ(val);
        }
        /// <summary>
        /// LE(object val)
        /// </summary>
        /// <param name="val"></param>
        /// <returns></returns>
        public Condition LE(object val) {
            if (val == null) {
                return this;
            }

            Type tp = val.GetType();

            if (!(val is string) && !tp.IsValueType && !(val is Condition)) {
                throw new FormatException("val 的类型必须是{string,值类型，ICondition}中的一个类型!");
            } else {

                // Same parameter rules as GT with the <= operator.
                Parse(ConditionOp.LessOrEquals, val);
            }

            prevOp = ConditionOp.LessOrEquals;

            return this;
        }
        /// <summary>
        /// LE(object val)
        /// </summary>
        /// <param name="val"></param>
        /// <returns></returns>
        public Condition LessEquals(object val) {
            return this.LE(val);
        }
        /// <summary>
        /// LT(object val)
        /// </summary>
        /// <param name="val"></param>
        /// <returns></returns>
        public Condition LT(object val) {
            if (val == null) {
                return this;
            }

            Type tp = val.GetType();

            if (!(val is string) && !tp.IsValueType && !(val is Condition)) {
                throw new FormatException("val 的类型必须是{string,值类型，ICondition}中的一个类型!");
            } else {

                // Same parameter rules as GT with the < operator.
                Parse(ConditionOp.LessThan, val);
            }

            prevOp = ConditionOp.LessThan;

            return this;
        }
        /// <summary>
        /// LessThan(object val)
        /// </summary>
        /// <param name="val"></param>
        /// <returns></returns>
        public Condition Little(object val) {
            return this.LT(val);
        }
        /// <summary>
        /// NE(object val)
        /// </summary>
        /// <param name="val"></param>
        /// <returns></returns>
        public Condition NE(object val) {
            if (val == null) {
                return this;
            }

            Type tp = val.GetType();

            if (!(val is string) && !tp.IsValueType && !(val is Condition)) {
                throw new FormatException("val 的类型必须是{string,值类型，ICondition}中的一个类型!");
            } else {

                // Emits <> rather than !=.
                Parse(ConditionOp.NotEquals, val);
            }

            prevOp = ConditionOp.NotEquals;

            return this;
        }
        /// <summary>
        /// NotEquals(object val)
        /// </summary>
        /// <param name="val"></param>
        /// <returns></returns>
        public Condition NotEquals(object val) {
            return this.NE(val);
        }
        /// <summary>
        /// IsNull
        /// </summary>
        /// <returns></returns>
        public Condition IsNull() {
            // No type check or prevOp update happens; the suffix is appended after whatever text
            // already exists.
            this.ParseBefore();
            this.sqlString = sqlString + " IS NULL ";
            return this;
        }
        /// <summary>
        /// IsNotNull
        /// </summary>
        /// <returns></returns>
        public Condition IsNotNull() {
            this.ParseBefore();
            this.sqlString = sqlString + " IS NOT NULL ";
            return this;
        }
        /// <summary>
        /// 加
        /// </summary>
        /// <param name="val"></param>
        /// <returns></returns>
        public Condition Add(object val) {
            if (val == null) {
                return this;
            }

            Type tp = val.GetType();

            if (!(val is string) && !tp.IsValueType && !(val is Condition)) {
                throw new FormatException("val 的类型必须是{string,值类型，ICondition}中的一个类型!");
            } else {

                // Qty.Add(1) gives "<Qty> + 1". Arithmetic values are inlined as text even in a
                // parameterized query, and under IgnoreCase they are not lowered.
                Parse(ConditionOp.Add, val);
            }

            prevOp = ConditionOp.Add;

            return this;
        }
        /// <summary>
        /// 减
        /// </summary>
        /// <param name="val"></param>
        /// <returns></returns>
        public Condition Minus(object val) {
            if (val == null) {
                return this;
            }

            Type tp = val.GetType();

            if (!(val is string) && !tp.IsValueType && !(val is Condition)) {
                throw new FormatException("val 的类型必须是{string,值类型，ICondition}中的一个类型!");
            } else {

                // Emits " - " followed by the value or the other condition's text.
                Parse(ConditionOp.Minus, val);
            }

            prevOp = ConditionOp.Minus;

            return this;
        }
        /// <summary>
        /// 乘
        /// </summary>
        /// <param name="val"></param>
        /// <returns></returns>
        public Condition Multiply(object val) {
            if (val == null) {
                return this;
            }

            Type tp = val.GetType();

            if (!(val is string) && !tp.IsValueType && !(val is Condition)) {
                throw new FormatException("val 的类型必须是{string,值类型，ICondition}中的一个类型!");
            } else {

                // If the previous operator was Add or Minus, the existing text is first wrapped in
                // parentheses inside Parse.
                Parse(ConditionOp.Multiply, val);
            }

            prevOp = ConditionOp.Multiply;

            return this;
        }
        /// <summary>
        /// 除
        /// </summary>
        /// <param name="val"></param>
        /// <returns></returns>
        public Condition Divide(object val) {
            if (val == null) {
                return this;
            }

            Type tp = val.GetType();

            if (!(val is string) && !tp.IsValueType && !(val is Condition)) {
                throw new FormatException("val 的类型必须是{string,值类型，ICondition}中的一个类型!");
            } else {

                // Follows the same parenthesizing rule as Multiply.
                Parse(ConditionOp.Divide, val);
            }

            prevOp = ConditionOp.Divide;

            return this;
        }
        /// <summary>
        /// 模
        /// </summary>
        /// <param name="val"></param>
        /// <returns></returns>
        public Condition Mode(object val) {
            if (val == null) {
                return this;
            }

            Type tp = val.GetType();

            if (!(val is string) && !tp.IsValueType && !(val is Condition)) {
                throw new FormatException("val 的类型必须是{string,值类型，ICondition}中的一个类型!");
            } else {

                // Emits the SQL % operator and follows the same parenthesizing rule as Multiply.
                Parse(ConditionOp.Mode, val);
            }

            prevOp = ConditionOp.Mode;

            return this;
        }
        #endregion

        /// <summary>
        /// 主要为前缀时的引用
        /// </summary>
        private void ParseBefore() {
            // Runs once: after the column text exists, later calls add nothing, which is why Clone
            // copying sqlString keeps the column from repeating.
            if (sqlString == "") {
                if (this.query.IsSingleTableQuery) {
                    // A single-table query uses the bare quoted column. A join quotes the table
                    // and column separately, so Orders.Total becomes quoted Orders + "." + quoted
                    // Total.
                    sqlString = this.query.Quote(name);
                } else {
                    sqlString = this.query.Quote(this.tableName) + "." + this.query.Quote(this.name);
                }

                if (isIgnoreCase) {
                    // Lowers the column side so it compares against the lowered values under
                    // IgnoreCase.
                    sqlString = "LOWER(" + sqlString + ")";
                }
            }
        }

        // 两个 Condition 之间的运算
        // Add e.q. col+1 or Table.col+1
        // Minus e.q. col-1 or Table.col-60
        // Multiply e.q. col*2 or Table.col*2

        private void ParseCondition(ref StringBuilder sb, ref Condition con, ConditionOp op) {
            // The right operand's GenerateSqlString builds that operand's column text if it had
            // none, so a + b yields "<a> + <b>".
            switch (op) {
                case ConditionOp.Add:
                    sb.Append(" + ").Append(con.GenerateSqlString());
                    break;
                case ConditionOp.Minus:
                    sb.Append(" - ").Append(con.GenerateSqlString());
                    break;
                case ConditionOp.Multiply:
                    // After a + or -, multiplication would otherwise bind tighter in SQL, so the
                    // prior text is parenthesized first.
                    if (prevOp != ConditionOp.None) {
                        if (prevOp == ConditionOp.Add || prevOp == ConditionOp.Minus) {
                            sqlString = "(" + sqlString + ") ";
                        }
                    }
                    sb.Append(" * ").Append(con.GenerateSqlString());
                    break;
                case ConditionOp.Divide:
                    if (prevOp != ConditionOp.None) {
                        if (prevOp == ConditionOp.Add || prevOp == ConditionOp.Minus) {
                            sqlString = "(" + sqlString + ") ";
                        }
                    }
                    sb.Append(" / ").Append(con.GenerateSqlString());
                    break;
                case ConditionOp.Mode:
                    if (prevOp != ConditionOp.None) {
                        if (prevOp == ConditionOp.Add || prevOp == ConditionOp.Minus) {
                            sqlString = "(" + sqlString + ") ";
                        }
                    }
                    sb.Append(" % ").Append(con.GenerateSqlString());
                    break;
                case ConditionOp.GreaterThan:
                    sb.Append(" > ").Append(con.GenerateSqlString());
                    break;
                case ConditionOp.GreaterOrEquals:
                    sb.Append(" >= ").Append(con.GenerateSqlString());
                    break;
                case ConditionOp.Equals:
                    sb.Append(" = ").Append(con.GenerateSqlString());
                    break;
                case ConditionOp.LessOrEquals:
                    sb.Append(" <= ").Append(con.GenerateSqlString());
                    break;
                case ConditionOp.LessThan:
                    sb.Append(" < ").Append(con.GenerateSqlString());
                    break;
                case ConditionOp.NotEquals:
                    sb.Append(" <> ").Append(con.GenerateSqlString());
                    break;
                case ConditionOp.And:
                    sb.Append(Cons.NewLineTab);
                    sb.Append("AND ").Append(con.GenerateSqlString());
                    break;
                case ConditionOp.Or:
                    sb.Append(" OR ").Append(con.GenerateSqlString());
                    break;
                case ConditionOp.Like:
                    sb.Append(" LIKE ").Append(con.GenerateSqlString());
                    break;
                case ConditionOp.NotLike:
                    sb.Append(" NOT LIKE ").Append(con.GenerateSqlString());
                    break;
            }

            // sb is appended after any wrapping, so the new operator sits outside the parentheses.
            sqlString += sb.ToString();
            if (op == ConditionOp.Or) {
                // Wraps the whole expression, including the left side built before the OR.
                sqlString = "(" + Cons.NewLineTab2 + sqlString + Cons.NewLineTab + ") ";
            }
        }

        private void ParseCompareForOther(ref StringBuilder sb, object val, ConditionOp op) {
            // val is a local copy, so lowering it here does not change what ParseOther appends
            // afterwards.
            if (isIgnoreCase) {
                val = val.ToString().ToLower();
            }

            //文本值总是作为参数
            if (query.IsParamQuery || val is string) {
                // The key is the column name, or table_name in a join. Comparisons on the same
                // column therefore share one key unless the _OR suffix applies.
                string valName = name;
                if (!query.IsSingleTableQuery) {
                    valName = tableName + "_" + name;
                }
                // After an Or, the key becomes name_OR, for example Age_OR, so it differs from a
                // key registered before the Or.
                if (prevOp == ConditionOp.Or) {
                    valName += "_OR";
                }

                // Only comparisons and LIKE write text here; arithmetic and logical operators
                // leave sb empty and are handled by ParseOther.
                switch (op) {
                    case ConditionOp.GreaterThan:
                        sb.Append(" > ").Append(query.Provider.NamedPrefix).Append(valName);
                        break;
                    case ConditionOp.GreaterOrEquals:
                        sb.Append(" >= ").Append(query.Provider.NamedPrefix).Append(valName);
                        break;
                    case ConditionOp.Equals:
                        sb.Append(" = ").Append(query.Provider.NamedPrefix).Append(valName);
                        break;
                    case ConditionOp.LessOrEquals:
                        sb.Append(" <= ").Append(query.Provider.NamedPrefix).Append(valName);
                        break;
                    case ConditionOp.LessThan:
                        sb.Append(" < ").Append(query.Provider.NamedPrefix).Append(valName);
                        break;
                    case ConditionOp.NotEquals:
                        sb.Append(" <> ").Append(query.Provider.NamedPrefix).Append(valName);
                        break;
                    case ConditionOp.Like:
                        sb.Append(" LIKE ").Append(query.Provider.NamedPrefix).Append(valName);
                        break;
                    case ConditionOp.NotLike:
                        sb.Append(" NOT LIKE ").Append(query.Provider.NamedPrefix).Append(valName);
                        break;
                }

                // Only a comparison writes a parameter; +, -, AND, OR ... take the value as text.
                if (sb.Length > 0) query.Params.Add(valName, val);
            } else {
                // The non-parameter path inlines the value's ToString, which is reached only for
                // non-string values in a non-parameter query.
                switch (op) {
                    case ConditionOp.GreaterThan:
                        sb.Append(" > ").Append(val.ToString());
                        break;
                    case ConditionOp.GreaterOrEquals:
                        sb.Append(" >= ").Append(val.ToString());
                        break;
                    case ConditionOp.Equals:
                        sb.Append(" = ").Append(val.ToString());
                        break;
                    case ConditionOp.LessOrEquals:
                        sb.Append(" <= ").Append(val.ToString());
                        break;
                    case ConditionOp.LessThan:
                        sb.Append(" < ").Append(val.ToString());
                        break;
                    case ConditionOp.NotEquals:
                        sb.Append(" <> ").Append(val.ToString());
                        break;
                    case ConditionOp.Like:
                        sb.Append(" LIKE ").Append(val.ToString());
                        break;
                    case ConditionOp.NotLike:
                        sb.Append(" NOT LIKE ").Append(val.ToString());
                        break;
                }
            }
        }

        // 一个Condition和一个其他类型的对象之间的运算
        // 这时做两类判断
        // 一是根据当前查询是否为参数化查询来决定是用域名变量还是直接用其值
        // 二是根据当前操作的类型如果是是加或减则直接添加否则先判断上一个操作符是否为加或减

        private void ParseOther(ref StringBuilder sb, object val, ConditionOp op) {
            // 首先判断是否为参数化查询
            ParseCompareForOther(ref sb, val, op);
            // 其次根据运算符生成其运算语句
            switch (op) {
                // Uses the original val, not the lowered one, and skips comparison operators
                // already written to sb.
                case ConditionOp.Add:
                    sb.Append(" + ").Append(val.ToString());
                    break;
                case ConditionOp.Minus:
                    sb.Append(" - ").Append(val.ToString());
                    break;
                case ConditionOp.Multiply:
                    if (prevOp != ConditionOp.None) {
                        // Price.Add(1).Multiply(2) first sets the text to "<Price> + 1", then
                        // wraps it and appends, giving "(<Price> + 1)  * 2".
                        if (prevOp == ConditionOp.Add || prevOp == ConditionOp.Minus) {
                            sqlString = "(" + sqlString + ") ";
                        }
                    }
                    sb.Append(" * ").Append(val.ToString());
                    break;
                case ConditionOp.Divide:
                    if (prevOp != ConditionOp.None) {
                        if (prevOp == ConditionOp.Add || prevOp == ConditionOp.Minus) {
                            sqlString = "(" + sqlString + ") ";
                        }
                    }
                    sb.Append(" / ").Append(val.ToString());
                    break;
                case ConditionOp.Mode:
                    if (prevOp != ConditionOp.None) {
                        if (prevOp == ConditionOp.Add || prevOp == ConditionOp.Minus) {
                            sqlString = "(" + sqlString + ") ";
                        }
                    }
                    sb.Append(" % ").Append(val.ToString());
                    break;
                case ConditionOp.And:
                    sb.Append(Cons.NewLineTab);
                    sb.Append("AND ").Append(val.ToString());
                    break;
                case ConditionOp.Or:
                    sb.Append(" OR ").Append(val.ToString());
                    break;
            }

            // Any wrapping above changes sqlString before this append, so the parentheses close
            // before the new operator.
            sqlString += sb.ToString();
            if (op == ConditionOp.Or) {
                // Same OR wrapping as in ParseCondition, this time for a plain value operand.
                sqlString = "(" + Cons.NewLineTab2 + sqlString + Cons.NewLineTab + ") ";
            }
        }

        private void Parse(ConditionOp op, object val) {
            // ParseBefore always runs first, so even the no-op call from GenerateSqlString
            // guarantees the column text exists.
            ParseBefore();

            StringBuilder sb = new StringBuilder();

            // GenerateSqlString's call stops here, after only ensuring the prefix.
            if (op == ConditionOp.None && val == null) {
                return;
            }

            // Condition operands go to ParseCondition, and non-null plain values go to ParseOther.
            if (val is Condition) {
                Condition sqlDotNetCon = (Condition)val;
                ParseCondition(ref sb, ref sqlDotNetCon, op);
            } else {
                if (val == null) {
                    // A null value with any operator other than Not adds nothing.
                    if (op == ConditionOp.Not) {
                        this.sqlString = " NOT " + sqlString;
                    }
                } else {
                    ParseOther(ref sb, val, op);
                }

            }
        }

        /// <summary>
        /// Returns the accumulated text without resetting it, so repeated calls give the same
        /// string.
        /// </summary>
        public virtual string GenerateSqlString() {
            Parse(ConditionOp.None, null);
            return sqlString;
        }

        #region overrides

        /// <summary>
        /// + 加法运算添加 SQL 左操作数：+右操作数
        /// </summary>
        /// <param name="con">左操作</param>
        /// <param name="val">右操作数</param>
        /// <returns>Condition</returns>
        public static Condition operator +(Condition con, object val) {
            // The + operator mutates and returns the same instance, as Add does.
            return con.Add(val);
        }
        /// <summary>
        /// - 减法运算添加 SQL 左操作数：-右操作数
        /// </summary>
        /// <param name="con">左操作</param>
        /// <param name="val">右操作数</param>
        /// <returns>Condition</returns>
        public static Condition operator -(Condition con, object val) {
            return con.Minus(val);
        }

        /// <summary>
        /// * 乘法运算添加 SQL 左操作数：*右操作数
        /// </summary>
        /// <param name="con">左操作</param>
        /// <param name="val">右操作数</param>
        /// <returns>Condition</returns>
        public static Condition operator *(Condition con, object val) {
            return con.Multiply(val);
        }

        /// <summary>
        /// / 除法运算添加 SQL 左操作数：/右操作数
        /// </summary>
        /// <param name="con">左操作</param>
        /// <param name="val">右操作数</param>
        /// <returns>Condition</returns>
        public static Condition operator /(Condition con, object val) {
            return con.Divide(val);
        }

        /// <summary>
        /// % 类C通配符运算添加 SQL 左操作数：轮模右操作数
        /// </summary>
        /// <param name="con">左操作</param>
        /// <param name="val">右操作数</param>
        /// <returns>Condition</returns>
        public static Condition operator %(Condition con, object val) {
            // A null right operand returns con unchanged.
            if (val == null) {
                return con;
            }

            if (con.Equals(null)) {
                return null;
            }

            Type tp = val.GetType();

            if (!(val is string) && !tp.IsValueType && !(val is Condition)) {
                throw new FormatException("val 的类型必须是{string,值类型}中的一个类型!");
            }
            // A string operand becomes LIKE without Like's blank check, a value type becomes the %
            // operator, and a Condition passes the type check but matches neither branch, so con
            // is returned unchanged.
            if (val is string) {
                con.Parse(ConditionOp.Like, val);
                con.prevOp = ConditionOp.Like;
            } else if (tp.IsValueType) {
                con.Parse(ConditionOp.Mode, val);
                con.prevOp = ConditionOp.Mode;
            }

            return con;
        }

        /// <summary>
        /// % 类C通配符运算添加 SQL 左操作数：轮模右操作数
        /// </summary>
        /// <param name="con">左操作数</param>
        /// <param name="val">右操作数</param>
        /// <returns>Condition</returns>
        public static Condition operator %(Condition con, string val) {
            // A right operand typed statically as string binds here and gets Like's blank-pattern
            // rule.
            return con.Like(val);
        }

        /// <summary>
        /// == 相等比较运算添加 SQL 左操作数：=右操作数
        /// </summary>
        /// <param name="con">左操作</param>
        /// <param name="val">右操作数</param>
        /// <returns>Condition</returns>
        public static Condition operator ==(Condition con, object val) {
            // Returns a Condition rather than a bool, so "cond == null" calls EQ(null) and yields
            // cond itself; reference checks in this class go through Equals instead.
            return con.EQ(val);
        }

        /// <summary>
        /// !=	不相等比较运算添加 SQL 左操作数：<>右操作数
        /// </summary>
        /// <param name="con">左操作</param>
        /// <param name="val">右操作数</param>
        /// <returns>Condition</returns>
        public static Condition operator !=(Condition con, object val) {
            // Like ==, this builds SQL (<>) rather than comparing references.
            return con.NotEquals(val);
        }

        /// <summary>
        /// >=	大于等于比较运算添加 SQL 左操作数：>=右操作数
        /// </summary>
        /// <param name="con">左操作</param>
        /// <param name="val">右操作数</param>
        /// <returns>Condition</returns>
        public static Condition operator >=(Condition con, object val) {
            return con.GE(val);
        }

        /// <summary>
        /// >	大于比较运算添加 SQL 左操作数：>右操作数
        /// </summary>
        /// <param name="con">左操作</param>
        /// <param name="val">右操作数</param>
        /// <returns>Condition</returns>
        public static Condition operator >(Condition con, object val) {
            return con.GT(val);
        }

        /// <summary>
        /// <	小于比较运算添加 SQL 左操作数：<右操作数
        /// </summary>
        /// <param name="con">左操作</param>
        /// <param name="val">右操作数</param>
        /// <returns>Condition</returns>
        public static Condition operator <(Condition con, object val) {
            return con.LT(val);
        }

        /// <summary>
        /// <=	小于等于比较运算添加 SQL 左操作数：<=右操作数
        /// </summary>
        /// <param name="con">左操作</param>
        /// <param name="val">右操作数</param>
        /// <returns>Condition</returns>
        public static Condition operator <=(Condition con, object val) {
            return con.LE(val);
        }

        /// <summary>
        /// ++	自增运算添加 SQL 左操作数：+1
        /// </summary>
        /// <param name="con">操作数</param>
        /// <returns>Condition</returns>
        public static Condition operator ++(Condition con) {
            // Because the same instance is returned, con++ leaves con holding "<col> + 1".
            return con.Add(1);
        }

        /// <summary>
        /// --	自减运算添加 SQL 左操作数：-1
        /// </summary>
        /// <param name="con">操作数</param>
        /// <returns>Condition</returns>
        public static Condition operator --(Condition con) {
            return con.Minus(1);
        }

        /// <summary>
        /// !	逻辑非操作添加 SQL 左操作数：!右操作数
        /// </summary>
        /// <param name="con">左操作数</param>
        /// <returns>Condition</returns>
        public static Condition operator !(Condition con) {
            // Prefixes NOT to the whole text built so far.
            return con.Not();
        }

        /// <summary>
        /// &	逻辑与操作添加 SQL 左操作数：&右操作数
        /// </summary>
        /// <param name="con1">左操作</param>
        /// <param name="con2">右操作数</param>
        /// <returns>Condition</returns>
        public static Condition operator &(Condition con1, Condition con2) {
            // A null right operand is ignored by And.
            return con1.And(con2);
        }

        /// <summary>
        /// |	逻辑或操作添加 SQL 左操作数：|右操作数
        /// </summary>
        /// <param name="con1">左操作</param>
        /// <param name="con2">右操作数</param>
        /// <returns>Condition</returns>
        public static Condition operator |(Condition con1, Condition con2) {
            // The result is parenthesized by Or.
            return con1.Or(con2);
        }

        /// <summary>
        /// true	始终返回假的逻辑判断式
        /// </summary>
        /// <param name="con"></param>
        /// <returns>Boolean</returns>
        public static bool operator true(Condition con) {
            // Both true and false return false, so C# evaluates a && b as a & b and a || b as a |
            // b, since neither operand is ever judged settled; "if (cond)" is always false.
            return false;
        }

        /// <summary>
        /// false	始终返回假的逻辑判断式
        /// </summary>
        /// <param name="con"></param>
        /// <returns>Boolean</returns>
        public static bool operator false(Condition con) {
            return false;
        }

        /// <summary>
        /// 获取哈希码。
        /// </summary>
        /// <returns>哈希码:Int32</returns>
        public override int GetHashCode() {
            // Kept on the base implementation so hashing matches the reference-based Equals below.
            return base.GetHashCode();
        }

        /// <summary>
        /// 比较两个Condition对象是否相等。
        /// </summary>
        /// <param name="obj">当前要比较的对象</param>
        /// <returns>两条件是否相等:Boolean</returns>
        public override bool Equals(object obj) {
            // Reference identity, inherited from object.
            return base.Equals(obj);
        }

        /// <summary>
        /// 比较两个 Condition 对象是否相等。
        /// </summary>
        /// <param name="objA">要比较的第一个对象</param>
        /// <param name="objB">要比较的第二个对象</param>
        /// <returns>两对象是否相等:Boolean</returns>
        public static new bool Equals(object objA, object objB) {
            // The static method hides object.Equals so null checks work without the overloaded ==.
            // It returns true for the same reference or when both are null, and otherwise falls
            // through to the reference-based instance Equals.
            if ((objA == objB)) {
                return true;
            }
            if (objA != null && objB != null) {
                return objA.Equals(objB);
            }
            return false;
        }

        /// <summary>
        /// 输出SQL语句。
        /// </summary>
        /// <returns>子句套串</returns>
        public override string ToString() {
            // Calling ToString builds the column prefix as a side effect, so an IgnoreCase call
            // made afterwards no longer wraps the column in LOWER.
            return GenerateSqlString();
        }
        #endregion

        /// <summary>
        /// 获取单值：执行查询并获取查询结果中的第一行的第一列。
        /// </summary>
        /// <returns>得到的结果</returns>
        public object GetScalar() {
            // Each execution method returns null (for results) or -1 (for counts) when no query is
            // assigned. Otherwise it passes this condition to query.Where and runs the matching
            // query method, so calling two of them passes the condition to Where twice.
            if (query == null) {
                return null;
            }

            return query.Where(this).GetScalar();
        }

        /// <summary>
        /// 获取DataReader。
        /// </summary>
        /// <returns>数据库DataReader</returns>
        public IDataReader GetReader() {
            if (query == null) {
                return null;
            }

            return query.Where(this).GetReader();
        }

        /// <summary>
        /// 获取DataTable。
        /// </summary>
        /// <returns>数据库DataTable</returns>
        public DataTable GetDataTable() {
            if (query == null) {
                return null;
            }

            return query.Where(this).GetDataTable();
        }

        public DataSet GetDataSet() {
            if (query == null) {
                return null;
            }

            return query.Where(this).GetDataSet();
        }


        /// <summary>
        /// The page index and size are forwarded unchanged to the query's paged reader.
        /// </summary>
        public IDataReader GetReader(int currentPageIndex, int pageSize) {
            if (query == null) {
                return null;
            }

            return query.Where(this).GetReader(currentPageIndex, pageSize);
        }

        /// <summary>
        /// 获取DataTable。
        /// </summary>
        /// <returns>数据库DataTable</returns>
        public DataTable GetDataTable(int currentPageIndex, int pageSize) {
            if (query == null) {
                return null;
            }

            return query.Where(this).GetDataTable(currentPageIndex, pageSize);
        }

        public DataSet GetDataSet(int currentPageIndex, int pageSize) {
            if (query == null) {
                return null;
            }

            return query.Where(this).GetDataSet(currentPageIndex, pageSize);
        }

        /// <summary>
        /// 插入数据。
        /// </summary>
        /// <returns></returns>
        public int Insert() {
            // Returns -1 without a query, which is distinct from any count the query returns.
            if (query == null) {
                return -1;
            }

            return query.Where(this).Insert();
        }
        /// <summary>
        /// 删除数据
        /// </summary>
        /// <returns></returns>
        public int Delete() {
            if (query == null) {
                return -1;
            }

            return query.Where(this).Delete();
        }
        /// <summary>
        /// Forwards val to the query's Delete after the Where call.
        /// </summary>
        public int Delete(object val) {
            if (query == null) {
                return -1;
            }

            return query.Where(this).Delete(val);
        }



        public int DeleteAll() {
            if (query == null) {
                return -1;
            }

            return query.Where(this).DeleteAll();
        }
        /// <summary>
        /// 更新数据。
        /// </summary>
        /// <returns></returns>
        public int Update() {
            if (query == null) {
                return -1;
            }

            return query.Where(this).Update();
        }

        #region ICloneable Members
        /// <summary>
        /// Creates a new object that is a copy of the current instance.
        /// </summary>
        /// <returns>A new object that is a copy of the current instance.</returns>
        public Condition Clone() {
            // Goes through the single-argument constructor, so a blank name throws here. tableName
            // is copied afterwards, overriding the null the constructor left. The query reference
            // is shared, not duplicated.
            Condition con = new Condition(this.name);
            con.tableName = this.tableName;
            con.alias = this.alias;
            con.isIgnoreCase = this.isIgnoreCase;
            con.prevOp = this.prevOp;
            con.query = this.query;
            con.sqlString = this.sqlString;
            return con;
        }

        #endregion

    }
}

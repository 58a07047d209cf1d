/*
 * Wraps a set of SQL Server stored procedures in an Entity Framework 6 DbContext subclass, so
 * callers can register sources, devices and channels, insert single samples and alarms, insert
 * encoded batches, and read the schema version. Most single-row methods build SqlParameter objects
 * and turn null inputs into DBNull.Value. They then run an EXECUTE statement through the
 * ObjectContext with EnsureTransaction, read any output parameters, and report success as a zero
 * return code. All batch methods funnel into procInsertXBatch, which instead runs a
 * stored-procedure DbCommand on the context's own connection and reads a single two-column result
 * row. Failures are rethrown as CdbModelException with the stored-procedure name in front, except
 * in procVerifyAllObjects, which lets exceptions pass through unwrapped.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity;
using System.Data.Entity.Infrastructure;
using System.Data;
using System.Data.SqlClient;
using System.Data.Common;
using Melvitia.Types;
using System.IO.Compression;
using Melvitia.StringUtils;
using Melvitia.Exceptions;

namespace Melvitia.ObtaZa
{
    /// <summary>
    /// Holds no entity sets. Every public member maps one-to-one onto a stored procedure or query,
    /// and the context is used only for its connection and its ObjectContext command execution.
    /// </summary>
    public class CdbContext : DbContext
    {
        /// <summary>
        /// A static constructor runs once, before the type is first used. The null initializer
        /// therefore applies to every instance, whichever constructor or connection string it is
        /// created with.
        /// </summary>
        static CdbContext()
        {
            // the schema is laid by Cdb.UpgradeDB, EF must not initialize (nor check) the database
            Database.SetInitializer<CdbContext>(null);
        }

        /// <summary>
        /// The string goes straight to the DbContext base constructor, which accepts either a full
        /// connection string or a name to look up in configuration. No connection is opened here;
        /// each call below opens one as needed.
        /// </summary>
        public CdbContext(string connString)
          : base(connString)
        {
        }

        /// <summary>
        /// Sends the application's major and minor version to procVerifyAllObjects and returns
        /// three verdicts through out parameters. Unlike the insert methods, there is no try/catch
        /// here. SQL errors, cast failures and the unexpected-value exception all reach the caller
        /// unwrapped, not as CdbModelException.
        /// </summary>
        public virtual void procVerifyAllObjects(Int32 version_major,
                                              Int32 version_minor,
                                              out Boolean allObjectsExists,
                                              out Boolean keys_ok,
                                              out VersionCheckResultEnum versionCheckResult)
        {

            // The EXECUTE @RC = form needs a bound variable to receive the procedure's return
            // value, so @rc is declared as an output parameter even though only the named outputs
            // are read afterwards.
            SqlParameter paramrc = new SqlParameter("@rc", SqlDbType.Int) { Direction = ParameterDirection.Output };
            SqlParameter paramversion_major = new SqlParameter("@version_major", SqlDbType.Int) { Value = version_major };
            SqlParameter paramversion_minor = new SqlParameter("@version_minor", SqlDbType.Int) { Value = version_minor };
            // The Bit output comes back as a boxed bool, which is why the cast further down is to
            // Boolean rather than to an integer.
            SqlParameter paramall_exists = new SqlParameter("@all_exists", SqlDbType.Bit) { Direction = ParameterDirection.Output };
            SqlParameter paramkeys_ok = new SqlParameter("@keys_ok", SqlDbType.Bit) { Direction = ParameterDirection.Output };
            // Declared as Int because the procedure reports the comparison as an integer code,
            // which the switch below translates into the enum.
            SqlParameter paramvcr = new SqlParameter("@version_check_result", SqlDbType.Int) { Direction = ParameterDirection.Output };


            ((IObjectContextAdapter)this).ObjectContext.ExecuteStoreCommand(TransactionalBehavior.EnsureTransaction,
            "EXECUTE @RC = [dbo].[procVerifyAllObjects] @version_major, @version_minor, @all_exists OUTPUT, @keys_ok OUTPUT, @version_check_result OUTPUT",
            paramrc, paramversion_major, paramversion_minor, paramall_exists, paramkeys_ok, paramvcr);

            // Both casts unbox the output values directly. If the procedure leaves either output
            // as NULL, the value is DBNull and the cast throws InvalidCastException to the caller.
            allObjectsExists = (Boolean)paramall_exists.Value;
            keys_ok = (Boolean)paramkeys_ok.Value;
            // Only the three codes -1, 0 and 1 are accepted. For example, a returned 1 becomes
            // AppVerNewerThenDbVer, and a returned 2 falls to the default branch and throws.
            switch ((int)paramvcr.Value)
            {
                case -1:
                    versionCheckResult = VersionCheckResultEnum.AppVerOlderThenDbVer;
                    break;
                case 0:
                    versionCheckResult = VersionCheckResultEnum.Equals;
                    break;
                case 1:
                    versionCheckResult = VersionCheckResultEnum.AppVerNewerThenDbVer;
                    break;
                // A plain Exception is thrown here. It carries the procedure name and the
                // parameter name, so a caller can tell an unknown comparison code apart from a SQL
                // failure.
                default:
                    throw new Exception(String.Format("{0}: {1}", "procVerifyAllObjects", "Unexpected result value of out parameter @version_check_result"));
            }


        }

        /// <summary>
        /// Creates a source row and hands its new key back through id_source. The Boolean result is
        /// true only when the procedure's return code is 0, while SQL errors surface as
        /// CdbModelException.
        /// </summary>
        public virtual Boolean procInsertSource(SourceTypeEnum id_source_type,
                                                String name,
                                                String description,
                                                DateTime? start_time,
                                                DateTime? end_time,
                                                out Int32 id_source)
        {
            // Everything, from building parameters to reading outputs, sits inside this try. An
            // InvalidCastException from an unexpected output value is therefore reported the same
            // way as a SQL error.
            try
            {

                SqlParameter paramrc = new SqlParameter("@rc", SqlDbType.Int) { Direction = ParameterDirection.Output };
                // The enum is cast to int so that the boxed value matches SqlDbType.Int. The
                // procedure receives the enum's numeric value, not its name.
                SqlParameter paramid_source_type = new SqlParameter("@id_source_type", SqlDbType.Int) { Value = (int)id_source_type };
                // The (object) cast is needed because the ?? operator requires a common type, and
                // string and DBNull have none. A null name is sent as SQL NULL rather than left
                // unset.
                SqlParameter paramname = new SqlParameter("@name", SqlDbType.VarChar) { Value = name ?? (object)DBNull.Value };
                SqlParameter paramdescription = new SqlParameter("@description", SqlDbType.VarChar) { Value = description ?? (object)DBNull.Value };
                // SqlDbType.DateTime is SQL Server's datetime type, which cannot hold dates before
                // 1753. Such a value fails at execution and is wrapped below, while a null start
                // time is sent as NULL.
                SqlParameter paramstart_time = new SqlParameter("@start_time", SqlDbType.DateTime) { Value = start_time ?? (object)DBNull.Value };
                SqlParameter paramend_time = new SqlParameter("@end_time", SqlDbType.DateTime) { Value = end_time ?? (object)DBNull.Value };
                // Output only. Its value is filled in by ExecuteStoreCommand after the statement
                // completes, and it is read only after that.
                SqlParameter paramid_source = new SqlParameter("@id_source", SqlDbType.Int) { Direction = ParameterDirection.Output };

                ((IObjectContextAdapter)this).ObjectContext.ExecuteStoreCommand(TransactionalBehavior.EnsureTransaction,
                "EXECUTE @RC = [dldb_writer].[procInsertSource] @id_source_type " +
                ",@name " +
                ",@description " +
                ",@start_time " +
                ",@end_time " +
                ",@id_source OUTPUT",
                paramrc, paramid_source_type, paramname, paramdescription, paramstart_time, paramend_time, paramid_source);

                // The key is read before the return code is checked. id_source is therefore
                // assigned even when the method returns false, as long as the procedure set the
                // output to a non-NULL integer.
                id_source = (int)paramid_source.Value;

                // A nonzero return code does not throw. It only turns the result into false, so
                // callers must check the Boolean to detect a procedure-level refusal.
                return ((int)paramrc.Value == 0);


            }
            catch (Exception e)
            {

                // The original exception is kept as InnerException. For example, a timeout yields
                // the message "procInsertSource failed: " followed by the timeout text.
                throw new CdbModelException(String.Format("{0} failed: {1}", "procInsertSource", e.Message), e);
            }

        }

        /// <summary>
        /// Registers or updates a device record by serial number. Every argument is nullable and
        /// maps to SQL NULL when absent, and the result is true only for return code 0.
        /// </summary>
        public virtual Boolean procInsertMul(int? serial_number,
                                              String name,
                                              int? code,
                                              int? id_source,
                                              Boolean? online,
                                              int? sample_rate_in_sec,
                                              String last_sample_from_ip)
        {
            try
            {

                // The same @rc pattern as in the other inserts: the return value lands in this
                // output parameter through the EXECUTE @RC = form.
                SqlParameter paramrc = new SqlParameter("@rc", SqlDbType.Int) { Direction = ParameterDirection.Output };
                SqlParameter paramserial_number = new SqlParameter("@serial_number", SqlDbType.Int) { Value = serial_number ?? (object)DBNull.Value };
                SqlParameter paramname = new SqlParameter("@name", SqlDbType.VarChar) { Value = name ?? (object)DBNull.Value };
                SqlParameter paramcode = new SqlParameter("@code", SqlDbType.Int) { Value = code ?? (object)DBNull.Value };
                SqlParameter paramid_source = new SqlParameter("@id_source", SqlDbType.Int) { Value = id_source ?? (object)DBNull.Value };
                // The nullable bool is boxed as true or false, or replaced by DBNull. The Bit type
                // then sends 1, 0 or NULL.
                SqlParameter paramonline = new SqlParameter("@online", SqlDbType.Bit) { Value = online ?? (object)DBNull.Value };
                SqlParameter paramsample_rate_in_sec = new SqlParameter("@sample_rate_in_sec", SqlDbType.Int) { Value = sample_rate_in_sec ?? (object)DBNull.Value };
                SqlParameter paramlast_sample_from_ip = new SqlParameter("@last_sample_from_ip", SqlDbType.VarChar) { Value = last_sample_from_ip ?? (object)DBNull.Value };

                ((IObjectContextAdapter)this).ObjectContext.ExecuteStoreCommand(TransactionalBehavior.EnsureTransaction,
                "EXECUTE @RC = [dldb_writer].[procInsertMul] @serial_number, @name, @code, @id_source, @online, @sample_rate_in_sec, @last_sample_from_ip",
                paramrc, paramserial_number, paramname, paramcode, paramid_source, paramonline, paramsample_rate_in_sec, paramlast_sample_from_ip);


                // Only the return code is examined. The procedure has no outputs besides @rc, so
                // there is nothing else to read back.
                return ((int)paramrc.Value == 0);


            }
            catch (Exception e)
            {

                // The wrapped message names procInsertMul. It is the same string as the
                // stored-procedure name used in the EXECUTE text, which helps match log lines to
                // database traces.
                throw new CdbModelException(String.Format("{0} failed: {1}", "procInsertMul", e.Message), e);
            }
        }


        /// <summary>
        /// Has the same argument list as procInsertMul plus two buffering settings, and sends them
        /// to its own procedure. Null values for the extra settings are passed as SQL NULL like
        /// everything else.
        /// </summary>
        public virtual Boolean procInsertULogger(int? serial_number,
                                                  String name,
                                                  int? code,
                                                  int? id_source,
                                                  Boolean? online,
                                                  int? sample_rate_in_sec,
                                                  String last_sample_from_ip,
                                                  Boolean? is_buffered_mode,
                                                  Int32? buffered_mode_max_msg_cnt)
        {
            try
            {

                SqlParameter paramrc = new SqlParameter("@rc", SqlDbType.Int) { Direction = ParameterDirection.Output };
                SqlParameter paramserial_number = new SqlParameter("@serial_number", SqlDbType.Int) { Value = serial_number ?? (object)DBNull.Value };
                SqlParameter paramname = new SqlParameter("@name", SqlDbType.VarChar) { Value = name ?? (object)DBNull.Value };
                SqlParameter paramcode = new SqlParameter("@code", SqlDbType.Int) { Value = code ?? (object)DBNull.Value };
                SqlParameter paramid_source = new SqlParameter("@id_source", SqlDbType.Int) { Value = id_source ?? (object)DBNull.Value };
                SqlParameter paramonline = new SqlParameter("@online", SqlDbType.Bit) { Value = online ?? (object)DBNull.Value };
                SqlParameter paramsample_rate_in_sec = new SqlParameter("@sample_rate_in_sec", SqlDbType.Int) { Value = sample_rate_in_sec ?? (object)DBNull.Value };
                SqlParameter paramlast_sample_from_ip = new SqlParameter("@last_sample_from_ip", SqlDbType.VarChar) { Value = last_sample_from_ip ?? (object)DBNull.Value };
                // Passed in the same position in the EXECUTE text as its declaration order here.
                // The statement binds parameters by name, but the procedure's formal parameters
                // are matched by position.
                SqlParameter paramis_buffered_mode = new SqlParameter("@is_buffered_mode", SqlDbType.Bit) { Value = is_buffered_mode ?? (object)DBNull.Value };
                SqlParameter parambuffered_mode_max_msg_cnt = new SqlParameter("@buffered_mode_max_msg_cnt", SqlDbType.Int) { Value = buffered_mode_max_msg_cnt ?? (object)DBNull.Value };

                ((IObjectContextAdapter)this).ObjectContext.ExecuteStoreCommand(TransactionalBehavior.EnsureTransaction,
                "EXECUTE @RC = [dldb_writer].[procInsertULogger] @serial_number, @name, @code, @id_source, @online, @sample_rate_in_sec, @last_sample_from_ip, @is_buffered_mode, @buffered_mode_max_msg_cnt",
                paramrc, paramserial_number, paramname, paramcode, paramid_source, paramonline, paramsample_rate_in_sec, paramlast_sample_from_ip, paramis_buffered_mode, parambuffered_mode_max_msg_cnt);


                // A return code of 0 is the only success value; any other code gives false without
                // an exception.
                return ((int)paramrc.Value == 0);


            }
            catch (Exception e)
            {

                throw new CdbModelException(String.Format("{0} failed: {1}", "procInsertULogger", e.Message), e);
            }
        }

        /// <summary>
        /// The C# name carries an RS prefix, but the statement executes
        /// [dldb_writer].[procInsertLogger]. The error message below also uses that procedure name
        /// rather than the method name.
        /// </summary>
        public virtual Boolean procInsertRSLogger(int? serial_number,
                                                   String name,
                                                   int? code,
                                                   int? id_source)
        {
            try
            {

                // The result is again taken from the procedure's return value through this output
                // parameter.
                SqlParameter paramrc = new SqlParameter("@rc", SqlDbType.Int) { Direction = ParameterDirection.Output };
                SqlParameter paramserial_number = new SqlParameter("@serial_number", SqlDbType.Int) { Value = serial_number ?? (object)DBNull.Value };
                SqlParameter paramname = new SqlParameter("@name", SqlDbType.VarChar) { Value = name ?? (object)DBNull.Value };
                SqlParameter paramcode = new SqlParameter("@code", SqlDbType.Int) { Value = code ?? (object)DBNull.Value };
                SqlParameter paramid_source = new SqlParameter("@id_source", SqlDbType.Int) { Value = id_source ?? (object)DBNull.Value };

                ((IObjectContextAdapter)this).ObjectContext.ExecuteStoreCommand(TransactionalBehavior.EnsureTransaction,
                "EXECUTE @RC = [dldb_writer].[procInsertLogger] @serial_number, @name, @code, @id_source",
                paramrc, paramserial_number, paramname, paramcode, paramid_source);


                // True only for return code 0, the same rule as the other single-row inserts.
                return ((int)paramrc.Value == 0);


            }
            catch (Exception e)
            {

                // Because the message uses procInsertLogger, a log search for procInsertRSLogger
                // will not find failures from this method.
                throw new CdbModelException(String.Format("{0} failed: {1}", "procInsertLogger", e.Message), e);
            }
        }

        /// <summary>
        /// Registers a channel of a device and returns two generated keys, id_virtual_channel and
        /// id_data_type. The two enum arguments are non-nullable and are always sent as numbers,
        /// while every other input may be NULL.
        /// </summary>
        public virtual Boolean procInsertMulChannel(Int32? serial_number,
                                                     Int32? phys_chan_number,
                                                     GenericDataTypeEnum id_generic_data_type,
                                                     String description,
                                                     String quantity_name,
                                                     String data_unit,
                                                     Byte? decimal_places,
                                                     Boolean? is_average_value,
                                                     String bin_desc_0,
                                                     String bin_desc_1,
                                                     DataOriginEnum id_data_origin,
                                                     Int32? id_source,
                                                     out Int32 id_virtual_channel,
                                                     out Int32 id_data_type)
        {
            try
            {

                SqlParameter paramrc = new SqlParameter("@rc", SqlDbType.Int) { Direction = ParameterDirection.Output };
                SqlParameter paramserial_number = new SqlParameter("@serial_number", SqlDbType.Int) { Value = serial_number ?? (object)DBNull.Value };
                SqlParameter paramphys_chan_number = new SqlParameter("@phys_chan_number", SqlDbType.Int) { Value = phys_chan_number ?? (object)DBNull.Value };
                // TinyInt holds 0 to 255. The enum is cast to int for boxing, so an enum value
                // outside that range fails during execution and is reported as CdbModelException.
                SqlParameter paramid_generic_data_type = new SqlParameter("@id_generic_data_type", SqlDbType.TinyInt) { Value = (int)id_generic_data_type };
                SqlParameter paramdescription = new SqlParameter("@description", SqlDbType.VarChar) { Value = description ?? (object)DBNull.Value };
                SqlParameter paramquantity_name = new SqlParameter("@quantity_name", SqlDbType.VarChar) { Value = quantity_name ?? (object)DBNull.Value };
                SqlParameter paramdata_unit = new SqlParameter("@data_unit", SqlDbType.VarChar) { Value = data_unit ?? (object)DBNull.Value };
                // A nullable byte fits TinyInt directly. A null value makes the column NULL
                // instead of 0.
                SqlParameter paramdecimal_places = new SqlParameter("@decimal_places", SqlDbType.TinyInt) { Value = decimal_places ?? (object)DBNull.Value };
                SqlParameter paramis_average_value = new SqlParameter("@is_average_value", SqlDbType.Bit) { Value = is_average_value ?? (object)DBNull.Value };
                SqlParameter parambin_desc_0 = new SqlParameter("@bin_desc_0", SqlDbType.VarChar) { Value = bin_desc_0 ?? (object)DBNull.Value };
                SqlParameter parambin_desc_1 = new SqlParameter("@bin_desc_1", SqlDbType.VarChar) { Value = bin_desc_1 ?? (object)DBNull.Value };
                // Sent the same way as the generic data type: the enum's number as a TinyInt.
                SqlParameter paramid_data_origin = new SqlParameter("@id_data_origin", SqlDbType.TinyInt) { Value = (int)id_data_origin };
                SqlParameter paramid_source = new SqlParameter("@id_source", SqlDbType.Int) { Value = id_source ?? (object)DBNull.Value };
                // This and the next parameter are outputs that the procedure fills. Both are read
                // only after ExecuteStoreCommand returns.
                SqlParameter paramid_virtual_channel = new SqlParameter("@id_virtual_channel", SqlDbType.Int) { Direction = ParameterDirection.Output };
                SqlParameter paramid_data_type = new SqlParameter("@id_data_type", SqlDbType.Int) { Direction = ParameterDirection.Output };

                ((IObjectContextAdapter)this).ObjectContext.ExecuteStoreCommand(TransactionalBehavior.EnsureTransaction,
                "EXECUTE @RC = [dldb_writer].[procInsertMulChannel] @serial_number, @phys_chan_number, @id_generic_data_type, @description, @quantity_name, @data_unit, @decimal_places, @is_average_value, @bin_desc_0 ,@bin_desc_1, @id_data_origin, @id_source, @id_virtual_channel OUTPUT, @id_data_type OUTPUT",
                paramrc, paramserial_number, paramphys_chan_number, paramid_generic_data_type, paramdescription, paramquantity_name, paramdata_unit,
                paramdecimal_places, paramis_average_value, parambin_desc_0, parambin_desc_1, paramid_data_origin, paramid_source, paramid_virtual_channel, paramid_data_type);


                // Both keys are unboxed before the return code is checked. A NULL in either output
                // throws and is wrapped, even when the procedure itself returned 0.
                id_virtual_channel = (int)paramid_virtual_channel.Value;
                id_data_type = (int)paramid_data_type.Value;


                // False here means the procedure returned a nonzero code. The out values may still
                // hold whatever integers it set.
                return ((int)paramrc.Value == 0);


            }
            catch (Exception e)
            {

                // The message prefix names procInsertMulChannel, the same as the procedure
                // executed.
                throw new CdbModelException(String.Format("{0} failed: {1}", "procInsertMulChannel", e.Message), e);
            }
        }

        /// <summary>
        /// Mirrors procInsertMulChannel parameter for parameter but targets
        /// procInsertULoggerChannel. Changes to one channel shape usually need the same change in
        /// the other.
        /// </summary>
        public virtual Boolean procInsertULoggerChannel(Int32? serial_number,
                                                         Int32? phys_chan_number,
                                                         GenericDataTypeEnum id_generic_data_type,
                                                         String description,
                                                         String quantity_name,
                                                         String data_unit,
                                                         Byte? decimal_places,
                                                         Boolean? is_average_value,
                                                         String bin_desc_0,
                                                         String bin_desc_1,
                                                         DataOriginEnum id_data_origin,
                                                         Int32? id_source,
                                                         out Int32 id_virtual_channel,
                                                         out Int32 id_data_type)
        {
            try
            {

                SqlParameter paramrc = new SqlParameter("@rc", SqlDbType.Int) { Direction = ParameterDirection.Output };
                SqlParameter paramserial_number = new SqlParameter("@serial_number", SqlDbType.Int) { Value = serial_number ?? (object)DBNull.Value };
                SqlParameter paramphys_chan_number = new SqlParameter("@phys_chan_number", SqlDbType.Int) { Value = phys_chan_number ?? (object)DBNull.Value };
                SqlParameter paramid_generic_data_type = new SqlParameter("@id_generic_data_type", SqlDbType.TinyInt) { Value = (int)id_generic_data_type };
                SqlParameter paramdescription = new SqlParameter("@description", SqlDbType.VarChar) { Value = description ?? (object)DBNull.Value };
                SqlParameter paramquantity_name = new SqlParameter("@quantity_name", SqlDbType.VarChar) { Value = quantity_name ?? (object)DBNull.Value };
                SqlParameter paramdata_unit = new SqlParameter("@data_unit", SqlDbType.VarChar) { Value = data_unit ?? (object)DBNull.Value };
                SqlParameter paramdecimal_places = new SqlParameter("@decimal_places", SqlDbType.TinyInt) { Value = decimal_places ?? (object)DBNull.Value };
                SqlParameter paramis_average_value = new SqlParameter("@is_average_value", SqlDbType.Bit) { Value = is_average_value ?? (object)DBNull.Value };
                SqlParameter parambin_desc_0 = new SqlParameter("@bin_desc_0", SqlDbType.VarChar) { Value = bin_desc_0 ?? (object)DBNull.Value };
                SqlParameter parambin_desc_1 = new SqlParameter("@bin_desc_1", SqlDbType.VarChar) { Value = bin_desc_1 ?? (object)DBNull.Value };
                SqlParameter paramid_data_origin = new SqlParameter("@id_data_origin", SqlDbType.TinyInt) { Value = (int)id_data_origin };
                SqlParameter paramid_source = new SqlParameter("@id_source", SqlDbType.Int) { Value = id_source ?? (object)DBNull.Value };
                // Output keys are read back in the same way as in the Mul variant: after
                // execution, and before the return-code check.
                SqlParameter paramid_virtual_channel = new SqlParameter("@id_virtual_channel", SqlDbType.Int) { Direction = ParameterDirection.Output };
                SqlParameter paramid_data_type = new SqlParameter("@id_data_type", SqlDbType.Int) { Direction = ParameterDirection.Output };

                ((IObjectContextAdapter)this).ObjectContext.ExecuteStoreCommand(TransactionalBehavior.EnsureTransaction,
                "EXECUTE @RC = [dldb_writer].[procInsertULoggerChannel] @serial_number, @phys_chan_number, @id_generic_data_type, @description, @quantity_name, @data_unit, @decimal_places, @is_average_value, @bin_desc_0 ,@bin_desc_1, @id_data_origin, @id_source, @id_virtual_channel OUTPUT, @id_data_type OUTPUT",
                paramrc, paramserial_number, paramphys_chan_number, paramid_generic_data_type, paramdescription, paramquantity_name, paramdata_unit,
                paramdecimal_places, paramis_average_value, parambin_desc_0, parambin_desc_1, paramid_data_origin, paramid_source, paramid_virtual_channel, paramid_data_type);


                id_virtual_channel = (int)paramid_virtual_channel.Value;
                id_data_type = (int)paramid_data_type.Value;


                // True only when the return code is 0; the out keys are assigned either way.
                return ((int)paramrc.Value == 0);


            }
            catch (Exception e)
            {

                throw new CdbModelException(String.Format("{0} failed: {1}", "procInsertULoggerChannel", e.Message), e);
            }
        }


        /// <summary>
        /// Uses a different parameter set from the other two channel methods. It has computed and
        /// binary flags and no generic data type, quantity name or data origin. It calls
        /// [procInsertLoggerChannel] and returns the same two generated keys.
        /// </summary>
        public virtual Boolean procInsertRSLoggerChannel(Int32? serial_number,
                                                          Int32? phys_chan_number,
                                                          String description,
                                                          String data_unit,
                                                          Byte? decimal_places,
                                                          Boolean? computed,
                                                          String bin_desc_0,
                                                          String bin_desc_1,
                                                          Boolean? binary,
                                                          Int32? id_source,
                                                          out Int32 id_virtual_channel,
                                                          out Int32 id_data_type)
        {
            try
            {

                SqlParameter paramrc = new SqlParameter("@rc", SqlDbType.Int) { Direction = ParameterDirection.Output };
                SqlParameter paramserial_number = new SqlParameter("@serial_number", SqlDbType.Int) { Value = serial_number ?? (object)DBNull.Value };
                SqlParameter paramphys_chan_number = new SqlParameter("@phys_chan_number", SqlDbType.Int) { Value = phys_chan_number ?? (object)DBNull.Value };
                SqlParameter paramdescription = new SqlParameter("@description", SqlDbType.VarChar) { Value = description ?? (object)DBNull.Value };
                SqlParameter paramdata_unit = new SqlParameter("@data_unit", SqlDbType.VarChar) { Value = data_unit ?? (object)DBNull.Value };
                SqlParameter paramdecimal_places = new SqlParameter("@decimal_places", SqlDbType.TinyInt) { Value = decimal_places ?? (object)DBNull.Value };
                SqlParameter paramcomputed = new SqlParameter("@computed", SqlDbType.Bit) { Value = computed ?? (object)DBNull.Value };
                SqlParameter parambin_desc_0 = new SqlParameter("@bin_desc_0", SqlDbType.VarChar) { Value = bin_desc_0 ?? (object)DBNull.Value };
                SqlParameter parambin_desc_1 = new SqlParameter("@bin_desc_1", SqlDbType.VarChar) { Value = bin_desc_1 ?? (object)DBNull.Value };
                // A nullable bool sent as Bit. Null reaches the procedure as NULL, not false.
                SqlParameter parambinary = new SqlParameter("@binary", SqlDbType.Bit) { Value = binary ?? (object)DBNull.Value };
                SqlParameter paramid_source = new SqlParameter("@id_source", SqlDbType.Int) { Value = id_source ?? (object)DBNull.Value };
                SqlParameter paramid_virtual_channel = new SqlParameter("@id_virtual_channel", SqlDbType.Int) { Direction = ParameterDirection.Output };
                SqlParameter paramid_data_type = new SqlParameter("@id_data_type", SqlDbType.Int) { Direction = ParameterDirection.Output };

                ((IObjectContextAdapter)this).ObjectContext.ExecuteStoreCommand(TransactionalBehavior.EnsureTransaction,
                "EXECUTE @RC = [dldb_writer].[procInsertLoggerChannel] @serial_number, @phys_chan_number, @description, @data_unit, @decimal_places, @computed, @bin_desc_0 ,@bin_desc_1, @binary, @id_source, @id_virtual_channel OUTPUT, @id_data_type OUTPUT",
                paramrc, paramserial_number, paramphys_chan_number, paramdescription, paramdata_unit, paramdecimal_places, paramcomputed, parambin_desc_0,
                parambin_desc_1, parambinary, paramid_source, paramid_virtual_channel, paramid_data_type);


                // Read before the return-code check, as in the other channel inserts. A NULL
                // output throws and is wrapped.
                id_virtual_channel = (int)paramid_virtual_channel.Value;
                id_data_type = (int)paramid_data_type.Value;


                return ((int)paramrc.Value == 0);


            }
            catch (Exception e)
            {

                // The message uses the procedure name procInsertLoggerChannel, not the RS method
                // name.
                throw new CdbModelException(String.Format("{0} failed: {1}", "procInsertLoggerChannel", e.Message), e);
            }
        }

        /// <summary>
        /// Inserts one analog sample with its minimum and maximum. Each FloatAndState passes
        /// through Cdb.FloatAndStateToDBDouble, and the flags are nullable Bits.
        /// </summary>
        public virtual Boolean procInsertMulDataAnalog(Int32? id_virtual_channel,
                                                       DateTime? date_time,
                                                       Int32? id_source,
                                                       FloatAndState value,
                                                       FloatAndState value_min,
                                                       FloatAndState value_max,
                                                       Boolean? interrupt,
                                                       Boolean? alarm_1,
                                                       Boolean? alarm_2)
        {
            try
            {

                SqlParameter paramrc = new SqlParameter("@rc", SqlDbType.Int) { Direction = ParameterDirection.Output };
                SqlParameter ParamId_virtual_channel = new SqlParameter("@id_virtual_channel", SqlDbType.Int) { Value = id_virtual_channel ?? (object)DBNull.Value };
                SqlParameter paramdate_time = new SqlParameter("@date_time", SqlDbType.DateTime) { Value = date_time ?? (object)DBNull.Value };
                SqlParameter paramid_source = new SqlParameter("@id_source", SqlDbType.Int) { Value = id_source ?? (object)DBNull.Value };
                // The helper's result is combined with ?? DBNull, so whenever it yields null the
                // column receives SQL NULL instead of a number.
                SqlParameter paramvalue = new SqlParameter("@value", SqlDbType.Float) { Value = Cdb.FloatAndStateToDBDouble(value) ?? (object)DBNull.Value };
                SqlParameter paramvalue_min = new SqlParameter("@value_min", SqlDbType.Float) { Value = Cdb.FloatAndStateToDBDouble(value_min) ?? (object)DBNull.Value };
                SqlParameter paramvalue_max = new SqlParameter("@value_max", SqlDbType.Float) { Value = Cdb.FloatAndStateToDBDouble(value_max) ?? (object)DBNull.Value };
                // The interrupt and alarm flags are nullable, so each may be 1, 0 or NULL on the
                // database side.
                SqlParameter paraminterrupt = new SqlParameter("@interrupt", SqlDbType.Bit) { Value = interrupt ?? (object)DBNull.Value };
                SqlParameter paramalarm_1 = new SqlParameter("@alarm_1", SqlDbType.Bit) { Value = alarm_1 ?? (object)DBNull.Value };
                SqlParameter paramalarm_2 = new SqlParameter("@alarm_2", SqlDbType.Bit) { Value = alarm_2 ?? (object)DBNull.Value };

                ((IObjectContextAdapter)this).ObjectContext.ExecuteStoreCommand(TransactionalBehavior.EnsureTransaction,
                "EXECUTE @RC = [dldb_writer].[procInsertMulDataAnalog] @id_virtual_channel, @date_time, @id_source, @value, @value_min, @value_max, @interrupt, @alarm_1, @alarm_2",
                paramrc, ParamId_virtual_channel, paramdate_time, paramid_source, paramvalue, paramvalue_min, paramvalue_max, paraminterrupt,
                paramalarm_1, paramalarm_2);


                // True only for return code 0. There are no other outputs.
                return ((int)paramrc.Value == 0);


            }
            catch (Exception e)
            {

                // The message prefix is procInsertMulDataAnalog.
                throw new CdbModelException(String.Format("{0} failed: {1}", "procInsertMulDataAnalog", e.Message), e);
            }
        }

        /// <summary>
        /// The same shape and conversion as procInsertMulDataAnalog, sent to
        /// procInsertULoggerDataAnalog.
        /// </summary>
        public virtual Boolean procInsertULoggerDataAnalog(Int32? id_virtual_channel,
                                                       DateTime? date_time,
                                                       Int32? id_source,
                                                       FloatAndState value,
                                                       FloatAndState value_min,
                                                       FloatAndState value_max,
                                                       Boolean? interrupt,
                                                       Boolean? alarm_1,
                                                       Boolean? alarm_2)
        {
            try
            {

                SqlParameter paramrc = new SqlParameter("@rc", SqlDbType.Int) { Direction = ParameterDirection.Output };
                SqlParameter ParamId_virtual_channel = new SqlParameter("@id_virtual_channel", SqlDbType.Int) { Value = id_virtual_channel ?? (object)DBNull.Value };
                SqlParameter paramdate_time = new SqlParameter("@date_time", SqlDbType.DateTime) { Value = date_time ?? (object)DBNull.Value };
                SqlParameter paramid_source = new SqlParameter("@id_source", SqlDbType.Int) { Value = id_source ?? (object)DBNull.Value };
                // Converted through the same helper as in the Mul variant, so both paths store
                // identical values for identical inputs.
                SqlParameter paramvalue = new SqlParameter("@value", SqlDbType.Float) { Value = Cdb.FloatAndStateToDBDouble(value) ?? (object)DBNull.Value };
                SqlParameter paramvalue_min = new SqlParameter("@value_min", SqlDbType.Float) { Value = Cdb.FloatAndStateToDBDouble(value_min) ?? (object)DBNull.Value };
                SqlParameter paramvalue_max = new SqlParameter("@value_max", SqlDbType.Float) { Value = Cdb.FloatAndStateToDBDouble(value_max) ?? (object)DBNull.Value };
                SqlParameter paraminterrupt = new SqlParameter("@interrupt", SqlDbType.Bit) { Value = interrupt ?? (object)DBNull.Value };
                SqlParameter paramalarm_1 = new SqlParameter("@alarm_1", SqlDbType.Bit) { Value = alarm_1 ?? (object)DBNull.Value };
                SqlParameter paramalarm_2 = new SqlParameter("@alarm_2", SqlDbType.Bit) { Value = alarm_2 ?? (object)DBNull.Value };

                ((IObjectContextAdapter)this).ObjectContext.ExecuteStoreCommand(TransactionalBehavior.EnsureTransaction,
                "EXECUTE @RC = [dldb_writer].[procInsertULoggerDataAnalog] @id_virtual_channel, @date_time, @id_source, @value, @value_min, @value_max, @interrupt, @alarm_1, @alarm_2",
                paramrc, ParamId_virtual_channel, paramdate_time, paramid_source, paramvalue, paramvalue_min, paramvalue_max, paraminterrupt,
                paramalarm_1, paramalarm_2);


                // True only for return code 0.
                return ((int)paramrc.Value == 0);


            }
            catch (Exception e)
            {

                // The message prefix is procInsertULoggerDataAnalog.
                throw new CdbModelException(String.Format("{0} failed: {1}", "procInsertULoggerDataAnalog", e.Message), e);
            }
        }

        /// <summary>
        /// A reduced analog insert with one value and an interrupt flag, and no min, max or alarms.
        /// It executes [procInsertLoggerDataAnalog].
        /// </summary>
        public virtual Boolean procInsertRSLoggerDataAnalog(Int32? id_virtual_channel,
                                                       DateTime? date_time,
                                                       Int32? id_source,
                                                       FloatAndState value,
                                                       Boolean? interrupt)
        {
            try
            {

                SqlParameter paramrc = new SqlParameter("@rc", SqlDbType.Int) { Direction = ParameterDirection.Output };
                SqlParameter ParamId_virtual_channel = new SqlParameter("@id_virtual_channel", SqlDbType.Int) { Value = id_virtual_channel ?? (object)DBNull.Value };
                SqlParameter paramdate_time = new SqlParameter("@date_time", SqlDbType.DateTime) { Value = date_time ?? (object)DBNull.Value };
                SqlParameter paramid_source = new SqlParameter("@id_source", SqlDbType.Int) { Value = id_source ?? (object)DBNull.Value };
                // Converted through the same helper as the other analog inserts; a null result
                // becomes NULL.
                SqlParameter paramvalue = new SqlParameter("@value", SqlDbType.Float) { Value = Cdb.FloatAndStateToDBDouble(value) ?? (object)DBNull.Value };
                SqlParameter paraminterrupt = new SqlParameter("@interrupt", SqlDbType.Bit) { Value = interrupt ?? (object)DBNull.Value };

                ((IObjectContextAdapter)this).ObjectContext.ExecuteStoreCommand(TransactionalBehavior.EnsureTransaction,
                "EXECUTE @RC = [dldb_writer].[procInsertLoggerDataAnalog] @id_virtual_channel, @date_time, @id_source, @value, @interrupt",
                paramrc, ParamId_virtual_channel, paramdate_time, paramid_source, paramvalue, paraminterrupt);


                // True only for return code 0.
                return ((int)paramrc.Value == 0);


            }
            catch (Exception e)
            {

                // The message names procInsertLoggerDataAnalog rather than this method.
                throw new CdbModelException(String.Format("{0} failed: {1}", "procInsertLoggerDataAnalog", e.Message), e);
            }
        }

        /// <summary>
        /// Inserts one binary (on/off) sample. All flags are nullable Bits and are sent as NULL
        /// when absent.
        /// </summary>
        public virtual Boolean procInsertMulDataBinary(Int32? id_virtual_channel,
                                                       DateTime? date_time,
                                                       Int32? id_source,
                                                       Boolean? state,
                                                       Boolean? interrupt,
                                                       Boolean? alarm_1,
                                                       Boolean? alarm_2)
        {
            try
            {

                SqlParameter paramrc = new SqlParameter("@rc", SqlDbType.Int) { Direction = ParameterDirection.Output };
                SqlParameter ParamId_virtual_channel = new SqlParameter("@id_virtual_channel", SqlDbType.Int) { Value = id_virtual_channel ?? (object)DBNull.Value };
                SqlParameter paramdate_time = new SqlParameter("@date_time", SqlDbType.DateTime) { Value = date_time ?? (object)DBNull.Value };
                SqlParameter paramid_source = new SqlParameter("@id_source", SqlDbType.Int) { Value = id_source ?? (object)DBNull.Value };
                // The sample's state is a nullable Bit. Null means SQL NULL, which differs from
                // false.
                SqlParameter paramstate = new SqlParameter("@state", SqlDbType.Bit) { Value = state ?? (object)DBNull.Value };
                SqlParameter paraminterrupt = new SqlParameter("@interrupt", SqlDbType.Bit) { Value = interrupt ?? (object)DBNull.Value };
                SqlParameter paramalarm_1 = new SqlParameter("@alarm_1", SqlDbType.Bit) { Value = alarm_1 ?? (object)DBNull.Value };
                SqlParameter paramalarm_2 = new SqlParameter("@alarm_2", SqlDbType.Bit) { Value = alarm_2 ?? (object)DBNull.Value };

                ((IObjectContextAdapter)this).ObjectContext.ExecuteStoreCommand(TransactionalBehavior.EnsureTransaction,
                "EXECUTE @RC = [dldb_writer].[procInsertMulDataBinary] @id_virtual_channel, @date_time, @id_source, @state, @interrupt, @alarm_1, @alarm_2",
                paramrc, ParamId_virtual_channel, paramdate_time, paramid_source, paramstate, paraminterrupt, paramalarm_1, paramalarm_2);


                // True only for return code 0.
                return ((int)paramrc.Value == 0);


            }
            catch (Exception e)
            {

                throw new CdbModelException(String.Format("{0} failed: {1}", "procInsertMulDataBinary", e.Message), e);
            }
        }

        /// <summary>
        /// The same shape as procInsertMulDataBinary, sent to procInsertULoggerDataBinary.
        /// </summary>
        public virtual Boolean procInsertULoggerDataBinary(Int32? id_virtual_channel,
                                                       DateTime? date_time,
                                                       Int32? id_source,
                                                       Boolean? state,
                                                       Boolean? interrupt,
                                                       Boolean? alarm_1,
                                                       Boolean? alarm_2)
        {
            try
            {

                SqlParameter paramrc = new SqlParameter("@rc", SqlDbType.Int) { Direction = ParameterDirection.Output };
                SqlParameter ParamId_virtual_channel = new SqlParameter("@id_virtual_channel", SqlDbType.Int) { Value = id_virtual_channel ?? (object)DBNull.Value };
                SqlParameter paramdate_time = new SqlParameter("@date_time", SqlDbType.DateTime) { Value = date_time ?? (object)DBNull.Value };
                SqlParameter paramid_source = new SqlParameter("@id_source", SqlDbType.Int) { Value = id_source ?? (object)DBNull.Value };
                SqlParameter paramstate = new SqlParameter("@state", SqlDbType.Bit) { Value = state ?? (object)DBNull.Value };
                SqlParameter paraminterrupt = new SqlParameter("@interrupt", SqlDbType.Bit) { Value = interrupt ?? (object)DBNull.Value };
                SqlParameter paramalarm_1 = new SqlParameter("@alarm_1", SqlDbType.Bit) { Value = alarm_1 ?? (object)DBNull.Value };
                SqlParameter paramalarm_2 = new SqlParameter("@alarm_2", SqlDbType.Bit) { Value = alarm_2 ?? (object)DBNull.Value };

                ((IObjectContextAdapter)this).ObjectContext.ExecuteStoreCommand(TransactionalBehavior.EnsureTransaction,
                "EXECUTE @RC = [dldb_writer].[procInsertULoggerDataBinary] @id_virtual_channel, @date_time, @id_source, @state, @interrupt, @alarm_1, @alarm_2",
                paramrc, ParamId_virtual_channel, paramdate_time, paramid_source, paramstate, paraminterrupt, paramalarm_1, paramalarm_2);


                // True only for return code 0.
                return ((int)paramrc.Value == 0);


            }
            catch (Exception e)
            {

                throw new CdbModelException(String.Format("{0} failed: {1}", "procInsertULoggerDataBinary", e.Message), e);
            }
        }

        /// <summary>
        /// A reduced binary insert with only state and interrupt. It executes
        /// [procInsertLoggerDataBinary].
        /// </summary>
        public virtual Boolean procInsertRSLoggerDataBinary(Int32? id_virtual_channel,
                                                     DateTime? date_time,
                                                     Int32? id_source,
                                                     Boolean? state,
                                                     Boolean? interrupt)
        {
            try
            {

                SqlParameter paramrc = new SqlParameter("@rc", SqlDbType.Int) { Direction = ParameterDirection.Output };
                SqlParameter ParamId_virtual_channel = new SqlParameter("@id_virtual_channel", SqlDbType.Int) { Value = id_virtual_channel ?? (object)DBNull.Value };
                SqlParameter paramdate_time = new SqlParameter("@date_time", SqlDbType.DateTime) { Value = date_time ?? (object)DBNull.Value };
                SqlParameter paramid_source = new SqlParameter("@id_source", SqlDbType.Int) { Value = id_source ?? (object)DBNull.Value };
                SqlParameter paramstate = new SqlParameter("@state", SqlDbType.Bit) { Value = state ?? (object)DBNull.Value };
                SqlParameter paraminterrupt = new SqlParameter("@interrupt", SqlDbType.Bit) { Value = interrupt ?? (object)DBNull.Value };

                ((IObjectContextAdapter)this).ObjectContext.ExecuteStoreCommand(TransactionalBehavior.EnsureTransaction,
                "EXECUTE @RC = [dldb_writer].[procInsertLoggerDataBinary] @id_virtual_channel, @date_time, @id_source, @state, @interrupt",
                paramrc, ParamId_virtual_channel, paramdate_time, paramid_source, paramstate, paraminterrupt);


                // True only for return code 0.
                return ((int)paramrc.Value == 0);


            }
            catch (Exception e)
            {

                // The message names procInsertLoggerDataBinary, matching the executed procedure.
                throw new CdbModelException(String.Format("{0} failed: {1}", "procInsertLoggerDataBinary", e.Message), e);
            }
        }

        public virtual Boolean procInsertMulAlarm(Int32? id_virtual_channel,
                                                  DateTime? date_time,
                                                  Int32? id_source,
                                                  Boolean? interrupt,
                                                  byte[] alarms_1,
                                                  byte[] alarms_2,
                                                  byte[] flags,
                                                  Byte? action)
        {
            try
            {

                SqlParameter paramrc = new SqlParameter("@rc", SqlDbType.Int) { Direction = ParameterDirection.Output };
                SqlParameter ParamId_virtual_channel = new SqlParameter("@id_virtual_channel", SqlDbType.Int) { Value = id_virtual_channel ?? (object)DBNull.Value };
                SqlParameter paramdate_time = new SqlParameter("@date_time", SqlDbType.DateTime) { Value = date_time ?? (object)DBNull.Value };
                SqlParameter paramid_source = new SqlParameter("@id_source", SqlDbType.Int) { Value = id_source ?? (object)DBNull.Value };
                SqlParameter paraminterrupt = new SqlParameter("@interrupt", SqlDbType.Bit) { Value = interrupt ?? (object)DBNull.Value };
                // A null array becomes SQL NULL. A non-null array is sent with its bytes as given;
                // nothing here checks its length.
                SqlParameter paramAlarms1 = new SqlParameter("@alarms_1", SqlDbType.Binary) { Value = alarms_1 ?? (object)DBNull.Value };
                SqlParameter paramAlarms2 = new SqlParameter("@alarms_2", SqlDbType.Binary) { Value = alarms_2 ?? (object)DBNull.Value };
                SqlParameter paramFlags = new SqlParameter("@flags", SqlDbType.Binary) { Value = flags ?? (object)DBNull.Value };
                // The parameter name carries a leading underscore, and it must match the EXECUTE
                // text below exactly for the binding to succeed.
                SqlParameter paramaction = new SqlParameter("@_action", SqlDbType.TinyInt) { Value = action ?? (object)DBNull.Value };

                ((IObjectContextAdapter)this).ObjectContext.ExecuteStoreCommand(TransactionalBehavior.EnsureTransaction,
                "EXECUTE @RC = [dldb_writer].[procInsertMulAlarm] @id_virtual_channel, @date_time, @id_source, @interrupt, @alarms_1, @alarms_2, @flags, @_action",
                paramrc, ParamId_virtual_channel, paramdate_time, paramid_source, paraminterrupt, paramAlarms1, paramAlarms2, paramFlags, paramaction);


                // True only for return code 0.
                return ((int)paramrc.Value == 0);


            }
            catch (Exception e)
            {

                // The message prefix is procInsertMulAlarm.
                throw new CdbModelException(String.Format("{0} failed: {1}", "procInsertMulAlarm", e.Message), e);
            }
        }


        /// <summary>
        /// The same parameters and conversions as procInsertMulAlarm, executed against
        /// procInsertULoggerAlarm.
        /// </summary>
        public virtual Boolean procInsertULoggerAlarm(Int32? id_virtual_channel,
                                                       DateTime? date_time,
                                                       Int32? id_source,
                                                       Boolean? interrupt,
                                                       byte[] alarms_1,
                                                       byte[] alarms_2,
                                                       byte[] flags,
                                                       Byte? action)
        {
            try
            {

                SqlParameter paramrc = new SqlParameter("@rc", SqlDbType.Int) { Direction = ParameterDirection.Output };
                SqlParameter ParamId_virtual_channel = new SqlParameter("@id_virtual_channel", SqlDbType.Int) { Value = id_virtual_channel ?? (object)DBNull.Value };
                SqlParameter paramdate_time = new SqlParameter("@date_time", SqlDbType.DateTime) { Value = date_time ?? (object)DBNull.Value };
                SqlParameter paramid_source = new SqlParameter("@id_source", SqlDbType.Int) { Value = id_source ?? (object)DBNull.Value };
                SqlParameter paraminterrupt = new SqlParameter("@interrupt", SqlDbType.Bit) { Value = interrupt ?? (object)DBNull.Value };
                SqlParameter paramAlarms1 = new SqlParameter("@alarms_1", SqlDbType.Binary) { Value = alarms_1 ?? (object)DBNull.Value };
                SqlParameter paramAlarms2 = new SqlParameter("@alarms_2", SqlDbType.Binary) { Value = alarms_2 ?? (object)DBNull.Value };
                SqlParameter paramFlags = new SqlParameter("@flags", SqlDbType.Binary) { Value = flags ?? (object)DBNull.Value };
                SqlParameter paramaction = new SqlParameter("@_action", SqlDbType.TinyInt) { Value = action ?? (object)DBNull.Value };

                ((IObjectContextAdapter)this).ObjectContext.ExecuteStoreCommand(TransactionalBehavior.EnsureTransaction,
                "EXECUTE @RC = [dldb_writer].[procInsertULoggerAlarm] @id_virtual_channel, @date_time, @id_source, @interrupt, @alarms_1, @alarms_2, @flags, @_action",
                paramrc, ParamId_virtual_channel, paramdate_time, paramid_source, paraminterrupt, paramAlarms1, paramAlarms2, paramFlags, paramaction);


                // True only for return code 0.
                return ((int)paramrc.Value == 0);


            }
            catch (Exception e)
            {

                // The message prefix is procInsertULoggerAlarm.
                throw new CdbModelException(String.Format("{0} failed: {1}", "procInsertULoggerAlarm", e.Message), e);
            }
        }



        /// <summary>
        /// Each batch method is a thin wrapper. It passes its arguments and a fixed procedure name
        /// to procInsertXBatch, which does all the work and reports rows inserted and ignored.
        /// </summary>
        public virtual void procInsertMulDataAnalogBatch(
                                                      Int32? id_source,
                                                      Int32? rows_cnt,
                                                      Byte[] enc_data,
                                                      out Int32 inserted,
                                                      out Int32 ignored)
        {
            // The literal is the stored-procedure name inside dldb_writer. It also becomes the
            // prefix of every error message from this call.
            procInsertXBatch(
                                                      id_source,
                                                      rows_cnt,
                                                      enc_data,
                                                      out inserted, out ignored, "procInsertMulDataAnalogBatch");
        }

        public virtual void procInsertULoggerDataAnalogBatch(
                                                      Int32? id_source,
                                                      Int32? rows_cnt,
                                                      Byte[] enc_data,
                                                      out Int32 inserted,
                                                      out Int32 ignored)
        {
            procInsertXBatch(
                                                      id_source,
                                                      rows_cnt,
                                                      enc_data,
                                                      out inserted, out ignored, "procInsertULoggerDataAnalogBatch");
        }

        public virtual void procInsertRSLoggerDataAnalogBatch(
                                                      Int32? id_source,
                                                      Int32? rows_cnt,
                                                      Byte[] enc_data,
                                                      out Int32 inserted,
                                                      out Int32 ignored)
        {
            // The RS wrapper passes procInsertLoggerDataAnalogBatch, so the RS prefix in the
            // method name has no counterpart in the procedure name.
            procInsertXBatch(
                                                      id_source,
                                                      rows_cnt,
                                                      enc_data,
                                                      out inserted, out ignored, "procInsertLoggerDataAnalogBatch");
        }

        public virtual void procInsertMulDataBinaryBatch(
                                                      Int32? id_source,
                                                      Int32? rows_cnt,
                                                      Byte[] enc_data,
                                                      out Int32 inserted,
                                                      out Int32 ignored)
        {
            procInsertXBatch(
                                                      id_source,
                                                      rows_cnt,
                                                      enc_data,
                                                      out inserted, out ignored, "procInsertMulDataBinaryBatch");
        }

        public virtual void procInsertULoggerDataBinaryBatch(
                                                      Int32? id_source,
                                                      Int32? rows_cnt,
                                                      Byte[] enc_data,
                                                      out Int32 inserted,
                                                      out Int32 ignored)
        {
            procInsertXBatch(
                                                      id_source,
                                                      rows_cnt,
                                                      enc_data,
                                                      out inserted, out ignored, "procInsertULoggerDataBinaryBatch");
        }

        public virtual void procInsertRSLoggerDataBinaryBatch(
                                                      Int32? id_source,
                                                      Int32? rows_cnt,
                                                      Byte[] enc_data,
                                                      out Int32 inserted,
                                                      out Int32 ignored)
        {
            // Again the procedure name lacks the RS prefix: procInsertLoggerDataBinaryBatch.
            procInsertXBatch(
                                                      id_source,
                                                      rows_cnt,
                                                      enc_data,
                                                      out inserted, out ignored, "procInsertLoggerDataBinaryBatch");
        }

        /// <summary>
        /// Unlike the other batch wrappers, this one and the next are not virtual, so a subclass
        /// cannot override them.
        /// </summary>
        public void procInsertMulAlarmBatch(Int32? id_source,
                                            Int32? rows_cnt,
                                            Byte[] enc_data,
                                            out Int32 inserted,
                                            out Int32 ignored)
        {
            procInsertXBatch(
                id_source,
                rows_cnt,
                enc_data,
                out inserted, out ignored, "procInsertMulAlarmBatch");
        }

        public void procInsertULoggerAlarmBatch(Int32? id_source,
                                                Int32? rows_cnt,
                                                Byte[] enc_data,
                                                out Int32 inserted,
                                                out Int32 ignored)
        {
            procInsertXBatch(
                id_source,
                rows_cnt,
                enc_data,
                out inserted, out ignored, "procInsertULoggerAlarmBatch");
        }



        /// <summary>
        /// Runs a batch procedure directly on the context's connection rather than through
        /// ExecuteStoreCommand, so no transaction is requested here. It expects exactly one result
        /// row holding two integers, inserted and ignored, and then a return value of 0. Anything
        /// else throws, wrapped as CdbModelException.
        /// </summary>
        private void procInsertXBatch(
                                                      Int32? id_source,
                                                      Int32? rows_cnt,
                                                      Byte[] enc_data,
                                                      out Int32 inserted,
                                                      out Int32 ignored, String plainProcName)
        {
            try
            {


                // rows_cnt and enc_data are passed through untouched. The meaning of the encoded
                // bytes and their agreement with the row count are left to the procedure.
                SqlParameter paramid_source = new SqlParameter("@id_source", SqlDbType.Int) { Value = id_source ?? (object)DBNull.Value };
                SqlParameter paramrows_cnt = new SqlParameter("@rows_cnt", SqlDbType.Int) { Value = rows_cnt ?? (object)DBNull.Value };
                // Image is the legacy large-binary type, so a buffer of any length can be sent in
                // one parameter. Null is sent as NULL.
                SqlParameter paramenc_data = new SqlParameter("@enc_data", SqlDbType.Image) { Value = enc_data ?? (object)DBNull.Value };


                // The command is created from the same connection the context uses, so it shares
                // the context's connection string and credentials.
                DbCommand cmd = this.Database.Connection.CreateCommand();
                // The name is concatenated into the command text, bracketed and schema-qualified.
                // Every caller passes a fixed literal, for example
                // "[dldb_writer].[procInsertMulAlarmBatch]".
                cmd.CommandText = "[dldb_writer].[" + plainProcName + "]";
                // StoredProcedure mode lets the provider bind parameters by name and supply the
                // return value, which the ReturnValue parameter below depends on.
                cmd.CommandType = CommandType.StoredProcedure;


                // ReturnValue direction replaces the EXECUTE @RC = form used elsewhere. The
                // provider fills it with the procedure's return code.
                SqlParameter paramrc = new SqlParameter("@rc", SqlDbType.Int) { Direction = ParameterDirection.ReturnValue };
                // Added first by convention; with a ReturnValue direction its position does not
                // affect binding.
                cmd.Parameters.Add(paramrc);

                cmd.Parameters.Add(paramid_source);
                cmd.Parameters.Add(paramrows_cnt);
                cmd.Parameters.Add(paramenc_data);

                // Opens only a Closed or Broken connection. A connection that is already open is
                // used as it stands.
                if (this.Database.Connection.State == System.Data.ConnectionState.Closed || this.Database.Connection.State == System.Data.ConnectionState.Broken)
                {
                    this.Database.Connection.Open();
                }

                // The inner try/finally guarantees the close below. The outer catch still wraps
                // any exception raised inside it.
                try
                {

                    // Disposing the reader at the end of this block matters: the return value
                    // parameter is not populated until the reader is closed.
                    using (DbDataReader rdr = cmd.ExecuteReader())
                    {

                        // Exactly two columns are required, so a procedure change that adds or
                        // drops a column fails here instead of producing wrong counts.
                        if (rdr.FieldCount != 2)
                        {
                            throw new Exception(String.Format("{0}: {1}", plainProcName, "unexpected result set fields count"));
                        }

                        // An empty result set is rejected before Read is called. The unconditional
                        // Read below therefore always lands on a real row.
                        if (rdr.HasRows == false)
                        {
                            throw new Exception(String.Format("{0}: {1}", plainProcName, "unexpected result set row count"));
                        }

                        // Only the first row is read; any further rows or result sets are ignored.
                        rdr.Read();

                        // GetInt32 requires an int column. A NULL or a different numeric type
                        // throws, and the exception is wrapped like the checks above.
                        inserted = rdr.GetInt32(0);
                        ignored = rdr.GetInt32(1);



                    }

                    // Checked only after the reader is disposed, because ADO.NET fills return and
                    // output values once the reader closes. A nonzero code throws, even though
                    // inserted and ignored were already read.
                    if ((int)paramrc.Value != 0)
                    {
                        // Unlike the single-row inserts, a nonzero return code here is an
                        // exception rather than a false result, because the method has no Boolean
                        // to return.
                        throw new Exception(String.Format("{0}: {1}", plainProcName, "unexpected return value"));
                    }


                }
                finally
                {
                    // Runs on every exit path and closes the connection whether or not this method
                    // opened it, including a connection that was already open on entry.
                    this.Database.Connection.Close();
                }


            }
            catch (Exception e)
            {

                // Plain exceptions thrown above end up nested in the message. For example:
                // "procInsertMulAlarmBatch failed: procInsertMulAlarmBatch: unexpected return
                // value".
                throw new CdbModelException(String.Format("{0} failed: {1}", plainProcName, e.Message), e);
            }
        }

        /// <summary>
        /// Reads the newest major and minor version from keyVersion with a plain query, using the
        /// same open-use-close pattern as procInsertXBatch. Any failure is wrapped as
        /// CdbModelException.
        /// </summary>
        public void GetVersion(out int major, out int minor)
        {
            try
            {
                // A text command on the context's connection; CommandType keeps its default, which
                // is Text.
                DbCommand cmd = this.Database.Connection.CreateCommand();
                // The subquery picks the highest version_order. If several rows share that value,
                // there is no ORDER BY, so whichever row the server returns first is used.
                cmd.CommandText = "SELECT major, minor FROM keyVersion where version_order = (select MAX(version_order) FROM keyVersion)";
                // Opens only when Closed or Broken, as in procInsertXBatch.
                if (this.Database.Connection.State == System.Data.ConnectionState.Closed || this.Database.Connection.State == System.Data.ConnectionState.Broken)
                {
                    this.Database.Connection.Open();
                }

                try
                {
                    using (DbDataReader rdr = cmd.ExecuteReader())
                    {
                        // The row check comes before the column check here, the reverse of
                        // procInsertXBatch. Either failure becomes a wrapped exception with its
                        // own message.
                        if (rdr.HasRows == false) { throw new Exception("unexpected result set row count"); }
                        if (rdr.FieldCount != 2) { throw new Exception("unexpected result set fields count"); }
                        // Moves to the first row. The HasRows check above ensures the read lands
                        // on a real row.
                        rdr.Read();
                        // Both columns must be int and non-NULL, or GetInt32 throws and the error
                        // is wrapped.
                        major = rdr.GetInt32(0);
                        minor = rdr.GetInt32(1);
                    }
                }
                finally
                {
                    // Closes the connection on every path, even if it was already open when the
                    // method began.
                    this.Database.Connection.Close();
                }
            }
            catch (Exception e)
            {
                // Wraps as "GetVersion failed: " followed by the inner message, with the original
                // exception kept as InnerException.
                throw new CdbModelException(String.Format("{0} failed: {1}", "GetVersion", e.Message), e);
            }
        }
    
        // online
        public virtual void procInsertOnlineMulDataToTmp(
                                                        Boolean new_sample,
                                                        Int32 phys_chan_number,
                                                        Byte id_generic_data_type,
                                                        string description,
                                                        string quantity_name,
                                                        string data_unit,
                                                        Byte decimal_places,
                                                        string bin_desc_0,
                                                        string bin_desc_1,
                                                        FloatAndState value,
                                                        FloatAndState value_min,
                                                        FloatAndState value_max,
                                                        Boolean state,
                                                        Boolean alarm_1,
                                                        Boolean alarm_2
                                                            )
            {
                // Sends one live channel reading to procInsertOnlineMulDataToTmp. No return code
                // is captured and the method returns nothing, so the only failure signal is a
                // CdbModelException.
                try
                {
 

                    // Non-nullable arguments are boxed and sent as they are; only the nullable
                    // strings and the converted floats can become NULL.
                    SqlParameter paramnew_sample = new SqlParameter("@new_sample", SqlDbType.Bit) { Value = new_sample };
                    SqlParameter paramphys_chan_number = new SqlParameter("@phys_chan_number", SqlDbType.Int) { Value = phys_chan_number };
                    // Already a byte, so it fits TinyInt without the enum cast used in the channel
                    // inserts.
                    SqlParameter paramid_generic_data_type = new SqlParameter("@id_generic_data_type", SqlDbType.TinyInt) { Value = id_generic_data_type };
                    SqlParameter paramdescription = new SqlParameter("@description", SqlDbType.VarChar) { Value = description };
                    // Null-valued optional text, quantity name, unit and both binary descriptions
                    // are sent as SQL NULL.
                    SqlParameter paramquantity_name = new SqlParameter("@quantity_name", SqlDbType.VarChar) { Value = quantity_name ?? (object)DBNull.Value };
                    SqlParameter paramdata_unit = new SqlParameter("@data_unit", SqlDbType.VarChar) { Value = data_unit ?? (object)DBNull.Value };
                    SqlParameter paramdecimal_places = new SqlParameter("@decimal_places", SqlDbType.TinyInt) { Value = decimal_places };
                    SqlParameter parambin_desc_0 = new SqlParameter("@bin_desc_0", SqlDbType.VarChar) { Value = bin_desc_0 ?? (object)DBNull.Value };
                    SqlParameter parambin_desc_1 = new SqlParameter("@bin_desc_1", SqlDbType.VarChar) { Value = bin_desc_1 ?? (object)DBNull.Value };
                    // Converted through Cdb.FloatAndStateToDBDouble; a null result becomes NULL,
                    // as in the sample inserts.
                    SqlParameter paramvalue = new SqlParameter("@value", SqlDbType.Float) { Value = Cdb.FloatAndStateToDBDouble(value) ?? (object)DBNull.Value };
                    SqlParameter paramvalue_min = new SqlParameter("@value_min", SqlDbType.Float) { Value = Cdb.FloatAndStateToDBDouble(value_min) ?? (object)DBNull.Value };
                    SqlParameter paramvalue_max = new SqlParameter("@value_max", SqlDbType.Float) { Value = Cdb.FloatAndStateToDBDouble(value_max) ?? (object)DBNull.Value };
                    SqlParameter paramstate = new SqlParameter("@state", SqlDbType.Bit) { Value = state };
                    SqlParameter paramalarm_1 = new SqlParameter("@alarm_1", SqlDbType.Bit) { Value = alarm_1 };
                    SqlParameter paramalarm_2 = new SqlParameter("@alarm_2", SqlDbType.Bit) { Value = alarm_2 };

                    ((IObjectContextAdapter)this).ObjectContext.ExecuteStoreCommand(TransactionalBehavior.EnsureTransaction,
                    "EXECUTE [dldb_writer].[procInsertOnlineMulDataToTmp] @new_sample, @phys_chan_number, @id_generic_data_type, @description, @quantity_name, @data_unit, @decimal_places, @bin_desc_0, @bin_desc_1, @value, @value_min, @value_max, @state, @alarm_1, @alarm_2",
                    paramnew_sample, paramphys_chan_number, paramid_generic_data_type, paramdescription, paramquantity_name, paramdata_unit, paramdecimal_places, parambin_desc_0,
                    parambin_desc_1, paramvalue, paramvalue_min, paramvalue_max, paramstate, paramalarm_1, paramalarm_2);


                }
                catch (Exception e)
                {

                    // The message prefix is procInsertOnlineMulDataToTmp.
                    throw new CdbModelException(String.Format("{0} failed: {1}", "procInsertOnlineMulDataToTmp", e.Message), e);
                }
            }
        // dataLink

        public virtual void procInsertDataLinkMul(
            string src_name,
            DateTime date_time_soap,
            DateTime sample_date,
            int serial_number,
            string name,
            int code,
            byte[] alarms_1,
            byte[] alarms_2,
            byte[] flags,
            int interval,
            string last_sample_from_ip
            )
        {
            // Forwards one device status record to procInsertDataLinkMul. Every argument is bound
            // exactly as given, without the DBNull mapping used elsewhere, and no return code is
            // read; only exceptions report failure.
            try
            {


                SqlParameter paramsrc_name = new SqlParameter("@src_name", SqlDbType.VarChar) { Value = src_name };
                // Both timestamps use SQL Server datetime, so values before 1753 fail at execution
                // and are wrapped below.
                SqlParameter paramdate_time_soap = new SqlParameter("@date_time_soap", SqlDbType.DateTime) { Value = date_time_soap };
                SqlParameter paramsample_date = new SqlParameter("@sample_date", SqlDbType.DateTime) { Value = sample_date };
                SqlParameter paramserial_number = new SqlParameter("@serial_number", SqlDbType.Int) { Value = serial_number };
                SqlParameter paramname = new SqlParameter("@name", SqlDbType.VarChar) { Value = name };
                SqlParameter paramcode = new SqlParameter("@code", SqlDbType.Int) { Value = code };
                // The three byte arrays are bound directly as Binary, with no null-to-DBNull
                // conversion.
                SqlParameter paramalarms_1 = new SqlParameter("@alarms_1", SqlDbType.Binary) { Value = alarms_1 };
                SqlParameter paramalarms_2 = new SqlParameter("@alarms_2", SqlDbType.Binary) { Value = alarms_2 };
                SqlParameter paramflags = new SqlParameter("@flags", SqlDbType.Binary) { Value = flags };
                SqlParameter paraminterval = new SqlParameter("@interval", SqlDbType.Int) { Value = interval };
                SqlParameter paramlast_sample_from_ip = new SqlParameter("@last_sample_from_ip", SqlDbType.VarChar) { Value = last_sample_from_ip };

                ((IObjectContextAdapter)this).ObjectContext.ExecuteStoreCommand(TransactionalBehavior.EnsureTransaction,
                "EXECUTE [dldb_writer].[procInsertDataLinkMul] @src_name, @date_time_soap, @sample_date, @serial_number, @name, @code, @alarms_1, @alarms_2, @flags, @interval, @last_sample_from_ip",
                paramsrc_name, paramdate_time_soap, paramsample_date, paramserial_number, paramname, paramcode, paramalarms_1, paramalarms_2,
                paramflags, paraminterval, paramlast_sample_from_ip);


            }
            catch (Exception e)
            {

                // The message prefix is procInsertDataLinkMul, and the original exception is kept
                // as InnerException.
                throw new CdbModelException(String.Format("{0} failed: {1}", "procInsertDataLinkMul", e.Message), e);
            }
        }

    }
}

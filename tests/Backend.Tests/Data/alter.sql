-- the tests' alter script: from 0.0 through 4.0 to 4.1
FROM: 0.0
TO: 4.0
PARTS_CNT: 2
ALTER_DB_SCRIPT_HEADER_END__6A32B6DF-125E-49FD-A058-C0E03664D905
CREATE PROCEDURE [dbo].[procVerifyAllObjects] @version_major int, @version_minor int, @all_exists bit OUTPUT, @keys_ok bit OUTPUT, @version_check_result int OUTPUT AS RETURN 0
GO
NEXT_PART__6A32B6DF-125E-49FD-A058-C0E03664D905
CREATE PROCEDURE [dldb_writer].[procInsertSource] @id_source_type int, @name varchar(50), @description varchar(250), @start_time datetime, @end_time datetime, @id_source int OUTPUT AS RETURN 0
GO
CREATE PROCEDURE [dldb_writer].[procInsertMul] @serial_number int, @name varchar(50), @code int, @id_source int, @online bit, @sample_rate_in_sec int, @last_sample_from_ip varchar(50) AS RETURN 0
GO
CREATE PROCEDURE [dldb_writer].[procInsertULogger] @serial_number int, @name varchar(50), @code int, @id_source int, @online bit, @sample_rate_in_sec int, @last_sample_from_ip varchar(50), @is_buffered_mode bit, @buffered_mode_max_msg_cnt int AS RETURN 0
GO
CREATE PROCEDURE [dldb_writer].[procInsertLogger] @serial_number int, @name varchar(50), @code int, @id_source int AS RETURN 0
GO
CREATE PROCEDURE [dldb_writer].[procInsertMulChannel] @serial_number int, @phys_chan_number int, @id_generic_data_type tinyint, @description varchar(250), @quantity_name varchar(50), @data_unit varchar(20), @decimal_places tinyint, @is_average_value bit, @bin_desc_0 varchar(50), @bin_desc_1 varchar(50), @id_data_origin tinyint, @id_source int, @id_virtual_channel int OUTPUT, @id_data_type int OUTPUT AS RETURN 0
GO
CREATE PROCEDURE [dldb_writer].[procInsertULoggerChannel] @serial_number int, @phys_chan_number int, @id_generic_data_type tinyint, @description varchar(250), @quantity_name varchar(50), @data_unit varchar(20), @decimal_places tinyint, @is_average_value bit, @bin_desc_0 varchar(50), @bin_desc_1 varchar(50), @id_data_origin tinyint, @id_source int, @id_virtual_channel int OUTPUT, @id_data_type int OUTPUT AS RETURN 0
GO
CREATE PROCEDURE [dldb_writer].[procInsertLoggerChannel] @serial_number int, @phys_chan_number int, @description varchar(250), @data_unit varchar(20), @decimal_places tinyint, @computed bit, @bin_desc_0 varchar(50), @bin_desc_1 varchar(50), @binary bit, @id_source int, @id_virtual_channel int OUTPUT, @id_data_type int OUTPUT AS RETURN 0
GO
CREATE PROCEDURE [dldb_writer].[procInsertMulDataAnalog] @id_virtual_channel int, @date_time datetime, @id_source int, @value float, @value_min float, @value_max float, @interrupt bit, @alarm_1 bit, @alarm_2 bit AS RETURN 0
GO
CREATE PROCEDURE [dldb_writer].[procInsertULoggerDataAnalog] @id_virtual_channel int, @date_time datetime, @id_source int, @value float, @value_min float, @value_max float, @interrupt bit, @alarm_1 bit, @alarm_2 bit AS RETURN 0
GO
CREATE PROCEDURE [dldb_writer].[procInsertLoggerDataAnalog] @id_virtual_channel int, @date_time datetime, @id_source int, @value float, @interrupt bit AS RETURN 0
GO
CREATE PROCEDURE [dldb_writer].[procInsertMulDataBinary] @id_virtual_channel int, @date_time datetime, @id_source int, @state bit, @interrupt bit, @alarm_1 bit, @alarm_2 bit AS RETURN 0
GO
CREATE PROCEDURE [dldb_writer].[procInsertULoggerDataBinary] @id_virtual_channel int, @date_time datetime, @id_source int, @state bit, @interrupt bit, @alarm_1 bit, @alarm_2 bit AS RETURN 0
GO
CREATE PROCEDURE [dldb_writer].[procInsertLoggerDataBinary] @id_virtual_channel int, @date_time datetime, @id_source int, @state bit, @interrupt bit AS RETURN 0
GO
CREATE PROCEDURE [dldb_writer].[procInsertMulAlarm] @id_virtual_channel int, @date_time datetime, @id_source int, @interrupt bit, @alarms_1 binary(8), @alarms_2 binary(8), @flags binary(8), @_action tinyint AS RETURN 0
GO
CREATE PROCEDURE [dldb_writer].[procInsertULoggerAlarm] @id_virtual_channel int, @date_time datetime, @id_source int, @interrupt bit, @alarms_1 binary(8), @alarms_2 binary(8), @flags binary(8), @_action tinyint AS RETURN 0
GO
CREATE PROCEDURE [dldb_writer].[procInsertMulDataAnalogBatch] @id_source int, @rows_cnt int, @enc_data image AS RETURN 0
GO
CREATE PROCEDURE [dldb_writer].[procInsertULoggerDataAnalogBatch] @id_source int, @rows_cnt int, @enc_data image AS RETURN 0
GO
CREATE PROCEDURE [dldb_writer].[procInsertLoggerDataAnalogBatch] @id_source int, @rows_cnt int, @enc_data image AS RETURN 0
GO
CREATE PROCEDURE [dldb_writer].[procInsertMulDataBinaryBatch] @id_source int, @rows_cnt int, @enc_data image AS RETURN 0
GO
CREATE PROCEDURE [dldb_writer].[procInsertULoggerDataBinaryBatch] @id_source int, @rows_cnt int, @enc_data image AS RETURN 0
GO
CREATE PROCEDURE [dldb_writer].[procInsertLoggerDataBinaryBatch] @id_source int, @rows_cnt int, @enc_data image AS RETURN 0
GO
CREATE PROCEDURE [dldb_writer].[procInsertMulAlarmBatch] @id_source int, @rows_cnt int, @enc_data image AS RETURN 0
GO
CREATE PROCEDURE [dldb_writer].[procInsertULoggerAlarmBatch] @id_source int, @rows_cnt int, @enc_data image AS RETURN 0
GO
CREATE PROCEDURE [dldb_writer].[procInsertOnlineMulDataToTmp] @new_sample bit, @phys_chan_number int, @id_generic_data_type tinyint, @description varchar(250), @quantity_name varchar(50), @data_unit varchar(20), @decimal_places tinyint, @bin_desc_0 varchar(50), @bin_desc_1 varchar(50), @value float, @value_min float, @value_max float, @state bit, @alarm_1 bit, @alarm_2 bit AS RETURN 0
GO
CREATE PROCEDURE [dldb_writer].[procInsertDataLinkMul] @src_name varchar(50), @date_time_soap datetime, @sample_date datetime, @serial_number int, @name varchar(50), @code int, @alarms_1 binary(8), @alarms_2 binary(8), @flags binary(8), @interval int, @last_sample_from_ip varchar(50) AS RETURN 0
GO
INSERT INTO keyVersion (version_order, major, minor) VALUES (2, 4, 0)
ALTER_DB_SCRIPT_SPLITTER__6A32B6DF-125E-49FD-A058-C0E03664D905
FROM: 4.0
TO: 4.1
PARTS_CNT: 1
ALTER_DB_SCRIPT_HEADER_END__6A32B6DF-125E-49FD-A058-C0E03664D905
CREATE TABLE [dbo].[tabSample] (id_virtual_channel int, date_time datetime, value float)
GO
INSERT INTO keyVersion (version_order, major, minor) VALUES (3, 4, 1)

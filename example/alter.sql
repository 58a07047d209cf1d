-- the example's alter script: lays the schema the example uses, from 0.0 to 21.0
FROM: 0.0
TO: 21.0
PARTS_CNT: 2
ALTER_DB_SCRIPT_HEADER_END__6A32B6DF-125E-49FD-A058-C0E03664D905
CREATE PROCEDURE [dbo].[procVerifyAllObjects] @version_major int, @version_minor int, @all_exists bit OUTPUT, @keys_ok bit OUTPUT, @version_check_result int OUTPUT AS RETURN 0
GO
CREATE PROCEDURE [dldb_writer].[procInsertSource] @id_source_type int, @name varchar(50), @description varchar(250), @start_time datetime, @end_time datetime, @id_source int OUTPUT AS RETURN 0
GO
CREATE PROCEDURE [dldb_writer].[procInsertMul] @serial_number int, @name varchar(50), @code int, @id_source int, @online bit, @sample_rate_in_sec int, @last_sample_from_ip varchar(50) AS RETURN 0
GO
CREATE PROCEDURE [dldb_writer].[procInsertMulChannel] @serial_number int, @phys_chan_number int, @id_generic_data_type tinyint, @description varchar(250), @quantity_name varchar(50), @data_unit varchar(20), @decimal_places tinyint, @is_average_value bit, @bin_desc_0 varchar(50), @bin_desc_1 varchar(50), @id_data_origin tinyint, @id_source int, @id_virtual_channel int OUTPUT, @id_data_type int OUTPUT AS RETURN 0
GO
CREATE PROCEDURE [dldb_writer].[procInsertMulDataAnalog] @id_virtual_channel int, @date_time datetime, @id_source int, @value float, @value_min float, @value_max float, @interrupt bit, @alarm_1 bit, @alarm_2 bit AS RETURN 0
GO
CREATE PROCEDURE [dldb_writer].[procInsertMulDataAnalogBatch] @id_source int, @rows_cnt int, @enc_data image AS RETURN 0
NEXT_PART__6A32B6DF-125E-49FD-A058-C0E03664D905
INSERT INTO keyVersion (version_order, major, minor) VALUES (2, 21, 0)

<?php
// The control panel's remote script. Remote operations place it, under a name of their own, in a
// host's folder on its remote server for one operation and remove it afterwards. It reaches the
// remote host's MySQL database with the host's remote settings, written into it when it is placed,
// and answers one action:
//   ?action=check   JSON {"ok":true,"server":...}: the database can be reached
//   ?action=export  the database's tables and rows as SQL text
//   ?action=import  runs the SQL file placed beside it (same name, .sql) in the database
// A failure answers HTTP 500 with JSON {"ok":false,"error":...}.

$config = json_decode(base64_decode('%%CONFIG%%'), true);

function fail($message)
{
    http_response_code(500);
    header('Content-Type: application/json');
    echo json_encode(array('ok' => false, 'error' => $message));
    exit;
}

function quote_name($name)
{
    return '`' . str_replace('`', '``', $name) . '`';
}

function dump_database($db)
{
    $out = "SET FOREIGN_KEY_CHECKS=0;\n";
    $tables = $db->query("SHOW FULL TABLES WHERE Table_type = 'BASE TABLE'");
    while ($table = $tables->fetch_row()) {
        $name = quote_name($table[0]);
        $create = $db->query('SHOW CREATE TABLE ' . $name)->fetch_row();
        $out .= 'DROP TABLE IF EXISTS ' . $name . ";\n" . $create[1] . ";\n";
        $rows = $db->query('SELECT * FROM ' . $name, MYSQLI_USE_RESULT);
        while ($row = $rows->fetch_row()) {
            $values = array();
            foreach ($row as $value) {
                $values[] = $value === null ? 'NULL' : "'" . $db->real_escape_string($value) . "'";
            }
            $out .= 'INSERT INTO ' . $name . ' VALUES (' . implode(',', $values) . ");\n";
        }
        $rows->free();
    }
    return $out . "SET FOREIGN_KEY_CHECKS=1;\n";
}

function import_sql($db, $sql)
{
    if (!$db->multi_query($sql)) {
        fail('Import failed: ' . $db->error);
    }
    do {
        if ($result = $db->store_result()) {
            $result->free();
        }
        if ($db->errno) {
            fail('Import failed: ' . $db->error);
        }
    } while ($db->more_results() && $db->next_result());
    if ($db->errno) {
        fail('Import failed: ' . $db->error);
    }
}

mysqli_report(MYSQLI_REPORT_OFF);
$parts = explode(':', $config['host']);
$db = @new mysqli($parts[0], $config['user'], $config['password'], $config['database'], isset($parts[1]) ? (int)$parts[1] : 3306);
if ($db->connect_errno) {
    fail('MySQL: ' . $db->connect_error);
}
$db->set_charset('utf8mb4');

$action = isset($_GET['action']) ? $_GET['action'] : '';
if ($action === 'check') {
    header('Content-Type: application/json');
    echo json_encode(array('ok' => true, 'server' => $db->server_info));
} elseif ($action === 'export') {
    header('Content-Type: text/plain; charset=utf-8');
    echo dump_database($db);
} elseif ($action === 'import') {
    $file = __DIR__ . '/' . basename(__FILE__, '.php') . '.sql';
    if (!is_file($file)) {
        fail('No SQL file to import.');
    }
    import_sql($db, file_get_contents($file));
    header('Content-Type: application/json');
    echo json_encode(array('ok' => true));
} else {
    fail('Unknown action.');
}

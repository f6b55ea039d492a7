<?php
// Stand-in for the extras installer (mampinstaller's install.php), which the control panel runs
// with the install's PHP after it has unpacked it into the host's document root (its mampinstaller
// folder) with the extra's package.zip, manifest.json and conf_installer.php (the install's values).
// It unpacks the package into the site's folder, creates the extra's database, writes the site's
// configuration from its sample, and prints the result as JSON: code (0 for success),
// description, path (what it installed) and database.
$dir = __DIR__;
$conf = require $dir . '/conf_installer.php';
$result = array('code' => 0, 'description' => 'Installed', 'path' => array(), 'database' => '');
try {
    $site = rtrim(str_replace('\\', '/', $conf['MAMP_EXTRA_DOCUMENT_ROOT']), '/');
    if (trim($conf['MAMP_EXTRA_SITE_PATH'], '/\\') !== '') {
        $site .= '/' . trim(str_replace('\\', '/', $conf['MAMP_EXTRA_SITE_PATH']), '/');
    }

    $package = new PharData($dir . '/package.zip');
    $package->extractTo($site, null, true);
    foreach ($package as $entry) {
        $result['path'][] = $site . '/' . $entry->getFilename();
    }

    mysqli_report(MYSQLI_REPORT_OFF);
    $database = $conf['MAMP_EXTRA_DB_NAME'];
    $con = mysqli_connect($conf['MAMP_EXTRA_DB_HOST'], $conf['MAMP_EXTRA_DB_USERNAME'], $conf['MAMP_EXTRA_DB_PASSWORD'], '', (int)$conf['MAMP_EXTRA_DB_PORT']);
    if (!$con) {
        throw new Exception('Failed to connect to MySQL: ' . mysqli_connect_error());
    }
    if (!mysqli_query($con, 'CREATE DATABASE IF NOT EXISTS `' . str_replace('`', '``', $database) . '` CHARACTER SET ' . $conf['MAMP_EXTRA_DB_CHARSET'])) {
        throw new Exception(mysqli_error($con));
    }
    mysqli_close($con);
    $result['database'] = $database;

    $sample = $site . '/wp-config-sample.php';
    if (file_exists($sample)) {
        $values = array(
            'database_name_here' => $database,
            'username_here' => $conf['MAMP_EXTRA_DB_USERNAME'],
            'password_here' => $conf['MAMP_EXTRA_DB_PASSWORD'],
            "'localhost'" => var_export($conf['MAMP_EXTRA_DB_HOST'] . ':' . $conf['MAMP_EXTRA_DB_PORT'], true),
            'site_name_here' => $conf['MAMP_EXTRA_SITE_NAME'],
            "'wp_'" => var_export($conf['MAMP_EXTRA_DB_PREFIX'], true),
        );
        file_put_contents($site . '/wp-config.php', strtr(file_get_contents($sample), $values));
        $result['path'][] = $site . '/wp-config.php';
    }
} catch (Exception $e) {
    $result = array('code' => 1, 'description' => $e->getMessage(), 'path' => array(), 'database' => '');
}
echo json_encode($result);

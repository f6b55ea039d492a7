<?php
// Stand-in for WordPress's configuration sample: the installer writes wp-config.php from it.
define('DB_NAME', 'database_name_here');
define('DB_USER', 'username_here');
define('DB_PASSWORD', 'password_here');
define('DB_HOST', 'localhost');
define('WP_SITE_NAME', 'site_name_here');
$table_prefix = 'wp_';
